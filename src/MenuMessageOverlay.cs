/*
 * Shows and hides two login overlays: an error panel faded in by alpha whose button is selected
 * half a second later, and an in-progress object whose child label gets the status text.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MenuMessageOverlay : BaseClientMenu {

	public UIWidget loginError;
	public UIButton loginErrorButton;
	public UILabel loginErrorLabel;
	public GameObject loginInProgress;
	
	private UILabel _loginProcessLabel;


	private IEnumerator WaitToSelectButton() {
		yield return new WaitForSeconds(0.5f);
		UICamera.selectedObject = loginErrorButton.gameObject;
	}

	public void ShowLoginError(string msg = "undefined") {
		loginErrorLabel.text = msg;
		loginError.alpha = 1;
        StartCoroutine(WaitToSelectButton());
	}
	public void HideLoginError() {
		loginError.alpha = 0;
	}

	public void ShowLoggingIn(string msg = "undefined") {
		loginInProgress.SetActive(true);
		// The child label is looked up on first use and cached for later calls.
		if(_loginProcessLabel == null) _loginProcessLabel = loginInProgress.GetComponentInChildren(typeof(UILabel)) as UILabel;
		_loginProcessLabel.text = msg;
		Debug.LogError("Comon now");
	}
	
	public void HideLoggingIn() {
		loginInProgress.SetActive(false);
	}
}
