/*
 * Shows short text call-outs beside players on the local client, using separate friendly and
 * hostile label sets indexed by player slot. Awake registers the singleton, deactivates every
 * assigned label, and turns the whole object off on a server. ShoutOut writes the text, plays the
 * label's tween and sets a portrait sprite under the label. OnResize resets each label's alpha and
 * stores a screen-scaled position for it in a shared map.
 */
using UnityEngine;
using System.Collections.Generic;

public class CardShoutOut : MonoBehaviour {

    /// <summary>
    /// Holds the last instance to run Awake and is read through Singleton.
    /// </summary>
    static CardShoutOut _instance;
    public static CardShoutOut Singleton {
        get { return _instance; }
    }

    //0 in center, 1 above it, 2 last
    public UILabel[] FriendlyShoutOut;

    //0 in center, 1 above it, 2 last
    public UILabel[] HostileShoutOut;

    float _screenWidth;
    float _screenHeight;

    //Dict<UIDabel, its localposition>
    Dictionary<UILabel, Vector3> _shoutOutToPosMap;

    void Awake() {
        _instance = this;

        //server should NOT have ANY calls to this class
        if (GameUtil.IsServer()) {
            gameObject.SetActive(false);
        }

        _shoutOutToPosMap = new Dictionary<UILabel, Vector3>();
        // Null slots are skipped here, but OnResize and ShoutOut index the labels directly and
        // expect every slot filled.
        for (int i = 0; i < FriendlyShoutOut.Length; i++) {
            if (FriendlyShoutOut[i] != null) {
                FriendlyShoutOut[i].gameObject.SetActive(false);
            }
        }
        for (int i = 0; i < HostileShoutOut.Length; i++) {
            if (HostileShoutOut[i] != null) {
                HostileShoutOut[i].gameObject.SetActive(false);
            }
        }
    }

    void OnResize() {

        _screenWidth = Screen.width;
        _screenHeight = Screen.height;

        //Note, the hypod tween file is specifically 30% to either side (*1,-1)
        //I didn't implement it using screenwidth percentage because the
        //targetting thumb goes way beyond the screen. Its a hypothetical
        //worst case.

        float yVal = 0.0f;
        // Friendly labels sit 30% of the width left of center and step up 15% of the height per
        // index: on a 1000x800 screen, index 1 maps to (-300, 120, 0).
        for (int i = 0; i < FriendlyShoutOut.Length; i++) {
            FriendlyShoutOut[i].alpha = 0.0f;
            yVal = _screenHeight * i * 0.15f;
            // Updating an existing key in place lets repeated resizes run without adding duplicate
            // keys.
            if (_shoutOutToPosMap.ContainsKey(FriendlyShoutOut[i])) {
                _shoutOutToPosMap[FriendlyShoutOut[i]]
                    = new Vector3(-_screenWidth * 0.3f, yVal, 0.0f);
            } else {
                _shoutOutToPosMap.Add(FriendlyShoutOut[i],
                    new Vector3(-_screenWidth * 0.3f, yVal, 0.0f));
            }
        }
        for (int i = 0; i < HostileShoutOut.Length; i++) {
            HostileShoutOut[i].alpha = 0.0f;
            // Hostile rows run in reverse through (2 - i): on an 800-high screen, index 0 gets 240
            // and index 2 gets 0, and an index 3 would get -120.
            yVal = _screenHeight * (2 - i) * 0.15f;
            if (_shoutOutToPosMap.ContainsKey(HostileShoutOut[i])) {
                _shoutOutToPosMap[HostileShoutOut[i]]
                    = new Vector3(_screenWidth * 0.3f, yVal, 0.0f);
            } else {
                _shoutOutToPosMap.Add(HostileShoutOut[i], new Vector3(_screenWidth * 0.3f, yVal, 0.0f));
            }
        }
    }

    //isFriendly is from local client POV
    //0-2, from local POV
    public void ShoutOut(bool isFriendly, int playerIdx, string pName, string text) {
        // playerIdx must fall within the chosen array; the text is set before the tween starts.
        UILabel shoutOutLabel = isFriendly ? FriendlyShoutOut[playerIdx] : HostileShoutOut[playerIdx];
        shoutOutLabel.text = text;
        UIPlayTween b = shoutOutLabel.GetComponent<UIPlayTween>();
        UIPlayTweenExtension.PlayForward(b);

        // With a current match, the portrait is set once for each member entry equal to pName; if
        // none match, the portrait is left as it was.
        MatchFindCmd currentMatch = ClientManager.Singleton.CurrentMatch;
        if (currentMatch != null) {
            //insert protrait icon
            for (int i = 0; i < currentMatch.mMembers.Data.Count; ++i) {
                if (currentMatch.mMembers.Data[i] == pName) {
                    // Expects a PortraitBorder/Portrait child under the label; the UITexture
                    // search starts from its parent, PortraitBorder.
                    Transform mPid2PortraitTransform
                        = shoutOutLabel.gameObject.transform.transform.Find("PortraitBorder/Portrait");
                    UITexture _pt = mPid2PortraitTransform.transform.parent.GetComponentInChildren<UITexture>();
                    if (_pt != null) {
                        // Disabling the texture leaves the sprite as the visible portrait.
                        _pt.enabled = false;
                    }

                    //do the sprites
                    UISprite mPid2PortraitSprite
                        = mPid2PortraitTransform.gameObject.GetComponent<UISprite>();
                    if (mPid2PortraitSprite == null) {
                        // The sprite is added on first use, so later shout-outs reuse it.
                        mPid2PortraitSprite = mPid2PortraitTransform.gameObject.AddComponent<UISprite>();
                    }
                    UIUtil.AssignPortraitIcon(isFriendly, mPid2PortraitSprite);
                    mPid2PortraitSprite.depth = 17;
                }
            }

        } else {
            // Without a current match, the same portrait steps run, but always with the friendly
            // icon.
            Transform mPid2PortraitTransform
                = shoutOutLabel.gameObject.transform.transform.Find("PortraitBorder/Portrait");
            UITexture _pt = mPid2PortraitTransform.transform.parent.GetComponentInChildren<UITexture>();
            if (_pt != null) {
                _pt.enabled = false;
            }

            //do the sprites
            UISprite mPid2PortraitSprite
                = mPid2PortraitTransform.gameObject.GetComponent<UISprite>();
            if (mPid2PortraitSprite == null) {
                mPid2PortraitSprite = mPid2PortraitTransform.gameObject.AddComponent<UISprite>();
            }
            UIUtil.AssignPortraitIcon(true, mPid2PortraitSprite);
            mPid2PortraitSprite.depth = 17;
        }
    }
}
