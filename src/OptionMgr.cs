/*
 * Options screen that toggles sound between full and muted, opens the store, rating and
 * support-mail pages, and shows the build version. The sound level lives in PlayerPrefs under
 * SoundVolume. ChangeSound flips that stored value, and SoundVolumeCheck reads it back, applies it
 * to AudioListener.volume and swaps the on and off buttons.
 */
using UnityEngine;

public class OptionMgr : MonoBehaviour {
	
	public GameObject[] _bnSoundOnOff;
	private float _soundVolume;
	public UILabel _labelBuildVersions;
	private string rateUrl = "market://details?id=com.example.dualmatch";

	// Use this for initialization
	void Start () 
	{
		// A first run has no saved value, so sound starts fully on.
		if(!PlayerPrefs.HasKey("SoundVolume")) 
		{
			PlayerPrefs.SetFloat("SoundVolume", 1.0f);
		}
		SoundVolumeCheck();
		ShowBuildVersions();
	}
		
	void CreditsMailto()
	{		
		string email = "support@studio.example";
		string subject = string.Empty;
				
		if(Application.platform == RuntimePlatform.Android)
		{
			subject = MyEscapeURL("[To Developer(dm3)]..");			
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			subject = MyEscapeURL("[To Developer(dm3)]..");			
		}		
		
		string body = MyEscapeURL("");
        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
    }
 
	
    string MyEscapeURL (string url) {
       // EscapeURL turns spaces into plus signs, while literal plus signs are already escaped as
       // %2B, so only the encoded spaces become %20 for the mailto link.
       return WWW.EscapeURL(url).Replace("+","%20");
    }
	
	void GoMoreGame()
	{
		if(Application.platform == RuntimePlatform.Android)
		{
			string _marketLink = "market://search?q=pub:Sample Publisher";
            AndroidNativeUtility.OpenAppRatingPage(_marketLink);
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			Application.OpenURL("http://appstore.com/samplepublisher");
		}	
	}
		
	void RateIt()
	{
		if(Application.platform == RuntimePlatform.Android)
		{
            AndroidNativeUtility.OpenAppRatingPage(rateUrl);
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
		}	
	}
	
	void ChangeSound()
	{
		// Only the two ends are toggled; a stored value in between, such as 0.5, matches neither
		// branch and is left unchanged.
		if(_soundVolume <= 0) 
		{
			PlayerPrefs.SetFloat("SoundVolume", 1.0f);
		} 
		else if(_soundVolume >= 1)
		{
			PlayerPrefs.SetFloat("SoundVolume", 0);
		}
		SoundVolumeCheck();			
	}
	
	void ShowBuildVersions()
	{
		string _buildVersions = Application.version;
		
		_labelBuildVersions.text = "Build Versions : " + _buildVersions;
	}
	
	void SoundVolumeCheck()
	{				
		_soundVolume = PlayerPrefs.GetFloat("SoundVolume");		
		AudioListener.volume = _soundVolume;
		if(_soundVolume >= 1) 
		{
			_bnSoundOnOff[0].SetActive(true);
			_bnSoundOnOff[1].SetActive(false);
		}
		else if(_soundVolume <= 0) 
		{
			_bnSoundOnOff[0].SetActive(false);
			_bnSoundOnOff[1].SetActive(true);
		}
	}
}
