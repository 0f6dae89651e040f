/*
 * Shows up to four stacked game-event messages on pooled NGUI labels that expire after their stay
 * time. Start builds the four labels and their entries. PushMessage shifts every entry's text and
 * timing one slot down and writes the new message at slot 0. Update removes expired entries by
 * shifting the later ones up and blanking the last. The labels never move between slots; only
 * their contents are copied.
 */
using System.Collections.Generic;
using UnityEngine;

public class TextRenderer : MonoBehaviour {

    public static TextRenderer Singleton;

    protected class Entry
    {
        public int entryidx;
        public float StartTime;
        public float StayDuration;
        public UILabel Msg;

        public Entry() { }

        /// <summary>
        /// Copies the text and timing only; the label and entryidx stay with their slot.
        /// </summary>
        public void CopyFrom(Entry e)
        {
            Msg.text = e.Msg.text;
            StartTime = e.StartTime;
            StayDuration = e.StayDuration;
        }
    }

    bool _setInitPos = false;

    public Vector3 StartPos;
    List<Entry> _msgList;

    void Awake()
    {
        Singleton = this;
        if (GameUtil.IsServer())
        {
            enabled = false;
        }
    }

    void Start()
    {
        StartPos = new Vector3(0.0f, Screen.height * 0.3f, 0.0f);

        _msgList = new List<Entry>();

        int msgCount = 4;
        for (int i = 0; i < msgCount; i++)
        {
            GameObject label = GameUtil.CreateGameObjectByPrefabPath("ClientSide/UI/GameDataLabel");
            label.name = "GameEventLabel" + i;
            GameUtil.AssignChildParent(label, this.gameObject);

            Entry e = new Entry();
            e.Msg = label.GetComponent(typeof(UILabel)) as UILabel;
            e.Msg.gameObject.tag = "InGameCameraTag";
            e.entryidx = i;
            e.Msg.text = string.Empty;

            e.Msg.fontSize = 30;
            e.Msg.gradientTop = Color.white;
            e.Msg.gradientBottom = Color.white;
            e.Msg.effectStyle = UILabel.Effect.Outline;
            e.Msg.effectColor = Color.black;

            // Empty placeholders start at 5 s with a stay of 5 s, so Update treats them as expired
            // from RealTime 10 s onward.
            e.StartTime = 5.0f;
            e.StayDuration = 5.0f;

            _msgList.Add(e);

            label.gameObject.transform.localScale = new Vector3(1, 1, 1);
        }

        
        SetColor(new Color(1, 1, 1));

        Singleton = this;
    }

    public void DestroyAllLabelText()
    {   
        for (int i = 0; i < _msgList.Count; i++)
        {
            Destroy(_msgList[i].Msg);
        }
    }

    public void SetAllLabelTextEmpty()
    {
        for (int i = 0; i < _msgList.Count; i++)
        {
            _msgList[i].Msg.text = string.Empty;
        }
    }

    private void DeleteEntry(Entry en)
    {
        // Entries after en move up one slot. For example, deleting slot 1 of A,B,C,D leaves A,C,D
        // with the last label emptied, and the last slot keeps its old timing.
        for (int i = _msgList.IndexOf(en); i < _msgList.Count - 1; i++)
        {
            _msgList[i].CopyFrom(_msgList[i + 1]);
        }
        _msgList[_msgList.Count - 1].Msg.text = string.Empty;
    }

    public void PushMessage(string msg, float duration = 2.0f)
    {
        // Shifts from the end so nothing is overwritten before it is copied: pushing E onto
        // A,B,C,D gives E,A,B,C and drops D.
        for (int i = _msgList.Count - 1; i > 0; i--)
        {
            _msgList[i].CopyFrom(_msgList[i - 1]);
        }

        if (_msgList.Count > 0)
        {
            _msgList[0].Msg.text = msg;
            _msgList[0].StartTime = RealTime.time;
            _msgList[0].StayDuration = duration;
        }
    }

    public void SetColor(Color newColor)
    {
        for (int i = 0; i < _msgList.Count; i++)
        {
            _msgList[i].Msg.color = newColor;
        }
    }

    public void SetRenderPosition(Vector3 pos)
    {
        StartPos = pos;
        float yPos = 0;
        // Stacks the labels upward by each label's font size; with size 30, the slots sit at
        // StartPos.y plus 0, 30, 60 and 90.
        for (int i = 0; i < _msgList.Count; i++)
        {
           Entry currentEntry = _msgList[i];
           currentEntry.Msg.transform.localPosition = new Vector3(StartPos.x, StartPos.y + yPos, StartPos.z);
           yPos += currentEntry.Msg.fontSize;
        }

        _setInitPos = true;
    }

    void Update()
    {
        // Recomputed each frame but applied to the labels only until the first SetRenderPosition
        // call; with a 1080-pixel screen height, y is 324.
        StartPos = new Vector3(0, Screen.height * 0.3f, 0);

        for (int i = 0; i < _msgList.Count; i++)
        {
            Entry currentEntry = _msgList[i];
            float dt = RealTime.time;
            float td = dt - currentEntry.StartTime;
            if (td >= currentEntry.StayDuration)
            {
                DeleteEntry(currentEntry);
            }
        }

        if (!_setInitPos)
        {
            SetRenderPosition(StartPos);
        }
    }
}
