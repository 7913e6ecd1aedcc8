using UnityEngine;

public class AdMobMgr : MonoBehaviour {

    public static AdMobMgr _adMobMgr; //광고매니저 스크립트에 접근 

    //ㅁㅁㅁㅁㅁㅁㅁㅁㅁㅁㅁㅁ 배너 구분 ㅁㅁㅁㅁㅁㅁㅁㅁㅁㅁㅁㅁ
    const string MY_BANNERS_AD_UNIT_ID_A =
        "YOUR_ANDROID_BANNER_AD_UNIT_ID"; //배너광고 아이디
    const string MY_INTERSTISIALS_AD_UNIT_ID_A =
        "YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID"; //전면광고 아이디

    
    const string MY_BANNERS_AD_UNIT_ID_I =
        "YOUR_IOS_BANNER_AD_UNIT_ID"; //배너광고 아이디
    const string MY_INTERSTISIALS_AD_UNIT_ID_I =
        "YOUR_IOS_INTERSTITIAL_AD_UNIT_ID"; //전면광고 아이디

    //생성한 배너를 저장하는 객체
    GoogleMobileAdBanner banner1;
    GoogleMobileAdBanner banner2;
    GoogleMobileAdEvents event1;
    bool IsInterstisialsAdReady = false;
    bool _removeAd; //광고 제거 여부 확인

    void Awake()
    {
        // A later copy destroys its whole GameObject, so _adMobMgr keeps the first instance.
        if (_adMobMgr != null && _adMobMgr != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            _adMobMgr = this;
        }
    }

    /// <summary>
    /// 광고 사용시 기본적으로 필요한 설정
    /// </summary> 

    // 초기화
    void Start () {
        //광고 관련 초기화 및 기본 설정 setting
            AndroidAdMob.Client.Init( MY_BANNERS_AD_UNIT_ID_A );
            // Unit IDs are set before event handlers are hooked and before any banner is created.
            AndroidAdMob.Client.SetInterstisialsUnitID( MY_INTERSTISIALS_AD_UNIT_ID_A );
        



             //성별
             AndroidAdMob.Client.SetGender( GoogleGender.MALE );

             //관련 단어들
             AndroidAdMob.Client.AddKeyword( "game" );

             //생일
             AndroidAdMob.Client.SetBirthday( 1989,AndroidMonth.MARCH,18 );

             AndroidAdMob.Client.TagForChildDirectedTreatment( false );  //아동용 여부

            // 전면 광고
             AndroidAdMob.Client.OnInterstitialLoaded += OnInterstisialsLoaded;
             AndroidAdMob.Client.OnInterstitialOpened += OnInterstisialsOpen;

             AndroidAdMob.Client.OnAdInAppRequest += OnInAppRequest;

        // This must run before the check below, since _removeAd starts false.
        CheckAd(); //광고 구매 확인

        //광고를 붙이는 명령어
        if (_removeAd == false)
        {
            CreateBanner();
        }
    }

    void CheckAd()
    {
        // Only the value 1 removes ads. A missing key reads 0, so ads show.
        if (PlayerPrefs.GetInt("RemoveAd") == 1)
        {
            _removeAd = true;//광고 삭제
        }
    }

    /// <summary>
    /// 배너 생성 및 실행
    /// </summary>
    private void CreateBanner () 
    {
            Debug.Log("상단배너 생성");
            SmartTOP();
    }

    /// <summary>
    /// 배너를 보이게 하는 함수
    /// </summary>
    private void ShowBanner ()
    {
        // banner1 stays null when ads were removed, so showing and hiding do nothing.
        if(banner1 != null)
        {
            Debug.Log("상단배너 표시");
            B1Show();
        }
    }

    private void HideBanner ()
    {
        if(banner1 != null)
        {
            Debug.Log( "배너 숨김" );
            B1Hide();
        }
    }

    private void ShowFullBanner()
    {
        Debug.Log("전면배너");
        StartInterstitialAd();
    }
   
    /// <summary>
    /// 실제 배너 형식을 지정하는 함수
    /// 공개된 스크립트
    /// </summary>

    private void SmartBottom()
    {
        banner1 = SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.CreateAdBanner(TextAnchor.LowerCenter, GADBannerSize.SMART_BANNER);
    }

    void StartInterstitialAd()
    {
        SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.StartInterstitialAd();
    }

    void ShowInterstitialAd()
    {
        SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.ShowInterstitialAd();
    }

    private void SmartTOP()
    {
        // This is a standard BANNER size at top centre, made through Client rather than the
        // singleton controller.
        banner1 = AndroidAdMob.Client.CreateAdBanner(TextAnchor.UpperCenter, GADBannerSize.BANNER);
    }

    //커스텀 위치
    private void CreateBannerCustomPos()
    {
        banner1 = SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.CreateAdBanner(300, 100, GADBannerSize.BANNER);
    }
    //좌측상단
    private void CreateBannerUpperLeft()
    {
        banner1 = SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.CreateAdBanner(TextAnchor.UpperLeft, GADBannerSize.BANNER);
    }
    //중앙상단
    private void CreateBannerUpperCneter()
    {
        banner1 = SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.CreateAdBanner(TextAnchor.UpperCenter, GADBannerSize.BANNER);
    }
    //좌측하단
    private void CreateBannerBottomLeft()
    {
        banner1 = SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.CreateAdBanner(TextAnchor.LowerLeft, GADBannerSize.BANNER);
    }
    //중앙하단
    private void CreateBannerBottomCenter()
    {
        banner1 = SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.CreateAdBanner(TextAnchor.LowerCenter, GADBannerSize.BANNER);
    }
    //우측하단
    private void CreateBannerBottomRight()
    {
        banner1 = SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.CreateAdBanner(TextAnchor.LowerRight, GADBannerSize.BANNER);
    }

    //배너 B1 숨기기
    private void B1Hide()
    {
        banner1.Hide();
    }

    //배너 B1 보이기
    private void B1Show()
    {
        banner1.Show();
    }

    //배너 B1 리프레쉬(터치시 배너교체)
    private void B1Refresh()
    {
        banner1.Refresh();
    }

    //배너 B1 지우고 초기화하기
    private void B1Destrouy()
    {
        SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.DestroyBanner(banner1.id);
        // This is cleared so the null guards skip a destroyed banner.
        banner1 = null;
    }

   

    //전면광고 이벤트
    private void OnInterstisialsLoaded()
    {
        // The flag is true only between an interstitial loading and opening.
        IsInterstisialsAdReady = true;
    }

    //전면광고가 열렸을때 이벤트
    private void OnInterstisialsOpen()
    {
        IsInterstisialsAdReady = false;
    }

    //인앱 요청 이벤트
    private void OnInAppRequest(string productId)
    {
        // The reply always reports the request as handled, after showing the product id.
        AN_PoupsProxy.showMessage("In App Request", "In App Request for product Id: " + productId + " received", AndroidDialogTheme.HOLO_LIGHT);

        //인 앱 구매 광고에 대한 응답
        SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.RecordInAppResolution(GADInAppResolution.RESOLUTION_HANDLED);
    }
}
