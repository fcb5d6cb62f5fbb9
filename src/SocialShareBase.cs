/*
 * A MonoBehaviour that sends Twitter, Facebook, media and mail shares through virtual methods; in
 * this class each one only logs and starts a simulated share. The simulation coroutine shows a
 * wait panel, waits simulationWaitTime seconds of real time, hides the panel, and then calls the
 * success or failure path for the target, chosen by simulationSocialShareState. Results reach
 * listeners through the protected On… methods, which call the matching delegate only if one is
 * assigned. SaveSocialShareTempFile writes a texture as PNG to a fixed file for platform share
 * code to use.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using SmartLocalization;

public class SocialShareBase : MonoBehaviour {


	/// <summary>
	/// Picks which outcome every simulated share reports; the field is public, so it can be set
	/// from the inspector.
	/// </summary>
	public enum SimulationSocialShareState {Succeses, Failed}
	public SimulationSocialShareState simulationSocialShareState;
	
	public enum ShareTo {Facebook, Twitter, Media, Mail}
	
	/// <summary>
	/// The handlers take no arguments; any left unassigned are skipped when their event fires.
	/// </summary>
	public SocialSharePostEventHandlerFunction onFacebookPostFaildCallback;
	public SocialSharePostEventHandlerFunction onFacebookPostSuccsesCallback;
	public SocialSharePostEventHandlerFunction onTwitterPostFaildCallback;
	public SocialSharePostEventHandlerFunction onTwitterPostSuccsesCallback;
	public SocialSharePostEventHandlerFunction onSendMailFaildCallback;
	public SocialSharePostEventHandlerFunction onSendMailSuccsesCallback;
	public SocialSharePostEventHandlerFunction onShareMediaFaildCallback;
	public SocialSharePostEventHandlerFunction onShareMediaSuccsesCallback;
	public float simulationWaitTime = 1.5f;
	public static string linkTitle = "Get Bullet Crush";
	public static string linkURL = "http://www.game-studio.example";
	public static string SocialShareTempFile = "SavedScreen.png";
	/// <summary>
	/// Awake runs before any Start, so an override of init is ready before other components' Start
	/// methods call into this one.
	/// </summary>
	void Awake() {
		init();
	}

	public virtual void init () {
		Debug.Log("SocialShareBase.init");
	}
	
	/// <summary>
	/// The text and texture are ignored here; only the outcome chosen by simulationSocialShareState
	/// is reported.
	/// </summary>
	public virtual void TwitterPost(string text, Texture2D texture) {
		Debug.Log("SocialShareBase.TwitterPostWithTexture");
		SimulationSocialShare(ShareTo.Twitter);
	}
	/// <summary>
	/// Each call overwrites the same file, so a later save replaces the earlier image; the result
	/// is persistentDataPath followed by "/SavedScreen.png".
	/// </summary>
	public static string SaveSocialShareTempFile(Texture2D imageTexture) {
		byte[] bytes = imageTexture.EncodeToPNG();
		string filePath = Application.persistentDataPath + "/" + SocialShareTempFile;
		File.WriteAllBytes( filePath, bytes );
		return filePath;
	}
	
	public virtual void FacebookPost(string description, Texture2D imageTexture) {
		Debug.Log("SocialShareBase.FacebookPostWithTexture");
		SimulationSocialShare(ShareTo.Facebook);
	}
	
	public virtual void ShareMedia(string text) {
		Debug.Log("SocialShareBase.ShareMedia");
		SimulationSocialShare(ShareTo.Media);
	}
	
	/// <summary>
	/// The texture is ignored, so this reports through the same Media callbacks as ShareMedia.
	/// </summary>
	public virtual void ShareMediaWithTexture(string text, Texture2D texture) {
		Debug.Log("SocialShareBase.ShareMediaWithTexture");
		SimulationSocialShare(ShareTo.Media);
	}
	
	public virtual void SendMail(string subject, string body, string recipients) {
		Debug.Log("SocialShareBase.SendMail");
		SimulationSocialShare(ShareTo.Mail);
	}
	
	public virtual void SendMailWithTexture(string subject, string body, string recipients, Texture2D texture) {
		Debug.Log("SocialShareBase.SendMailWithTexture");
		SimulationSocialShare(ShareTo.Mail);
	}
	
	protected void OnFacebookPostFailed() {
		if (onFacebookPostFaildCallback != null) {
			onFacebookPostFaildCallback();
		}
	}
	protected void OnFacebookPostSuccses() {
		if (onFacebookPostSuccsesCallback != null) {
			onFacebookPostSuccsesCallback();
		}
	}
	protected void OnTwitterPostFailed() {
		if (onTwitterPostFaildCallback != null) {
			onTwitterPostFaildCallback();
		}
	}
	protected void OnTwitterPostSuccses() {
		if (onTwitterPostSuccsesCallback != null) {
			onTwitterPostSuccsesCallback();
		}
	}
	protected void OnShareMediaSuccses() {
		if (onShareMediaSuccsesCallback != null) {
			onShareMediaSuccsesCallback();
		}
	}
	protected void OnShareMediaFailed() {
		if (onShareMediaFaildCallback != null) {
			onShareMediaFaildCallback();
		}
	}
	/// <summary>
	/// Mail reports both outcomes through one method that reads result.IsSucceeded, unlike the
	/// other targets, which have separate methods.
	/// </summary>
	protected void OnMailResult(ISN_Result result){
		if (result.IsSucceeded==true) {
			if (onSendMailSuccsesCallback != null) {
				onSendMailSuccsesCallback();
			}
		} else {
			if (onSendMailFaildCallback != null) {
				onSendMailFaildCallback();
			}
		}
	}

	//simulation purposes only
	IEnumerator DoSimulationSocialShare (ShareTo shareTo) {
		
		// This needs GameManager.Instance and LanguageManager.Instance to exist; the panel text is
		// looked up with the key "Please Wait...".
		GameManager.Instance.uiController.showWaitPanel(LanguageManager.Instance.GetTextValue("Please Wait..."));
		
		//wait
		float start = Time.realtimeSinceStartup;
		// This uses real time, so a paused game with timeScale 0 still finishes after 1.5 s by
		// default.
		while (Time.realtimeSinceStartup < (start + simulationWaitTime)) {
			yield return null;
		}
		
		//hide wait panel
		GameManager.Instance.uiController.hideWaitPanel();

		//callback on selected result
		switch (simulationSocialShareState) {
			// The outer switch picks the outcome, and the inner switch sends it to the callback
			// for the share target.
			case SimulationSocialShareState.Succeses:
				switch (shareTo) {
					case ShareTo.Facebook:
						OnFacebookPostSuccses();
						break;
					case ShareTo.Twitter:
						OnTwitterPostSuccses();
						break;
					case ShareTo.Mail:
						OnMailResult(new ISN_Result(true));
						break;
					case ShareTo.Media:
						OnShareMediaSuccses();
						break;
				}
				break;
			case SimulationSocialShareState.Failed:
				switch (shareTo) {
					case ShareTo.Facebook:
						OnFacebookPostFailed();
						break;
					case ShareTo.Twitter:
						OnTwitterPostFailed();
						break;
					case ShareTo.Mail:
						OnMailResult(new ISN_Result(false));
						break;
					case ShareTo.Media:
						OnShareMediaFailed();
						break;
				}
				break;
		}
	}

	void SimulationSocialShare(ShareTo shareTo) {
		StartCoroutine(DoSimulationSocialShare(shareTo));
	}
}
