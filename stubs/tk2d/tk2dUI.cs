// Stand-in for 2D Toolkit: text mesh, progress bar and the clickable UI item (the host simulates touches).
using System;
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
    [SerializeField] string _text = "";
    public float characterWidth = 20;

    public string text { get => _text; set => _text = value ?? ""; }
    /// <summary>
    /// Commit does nothing in this stub. In 2D Toolkit it rebuilds the text mesh after its settings
    /// change.
    /// </summary>
    public void Commit() { }

    /// <summary>Width = visible characters × characterWidth (colour codes ^cRGBA don't show); height = characterWidth.</summary>
    public Bounds GetEstimatedMeshBoundsForString(string str)
    {
        // This stub measures a fixed characterWidth for each visible character, while 2D Toolkit
        // measures text with the font's glyph data.
        int visible = 0;
        for (int i = 0; i < (str ?? "").Length; i++)
        {
            if (str[i] == '^' && i + 5 < str.Length && str[i + 1] == 'c' && IsHex(str, i + 2)) { i += 5; continue; }
            if (str[i] != '\n' && str[i] != '\r') visible++;
        }
        return new Bounds(Vector3.zero, new Vector3(visible * characterWidth, characterWidth, 0));
    }

    static bool IsHex(string s, int from)
    {
        for (int i = from; i < from + 4; i++)
            if (!Uri.IsHexDigit(s[i])) return false;
        return true;
    }
}

public class tk2dUIProgressBar : MonoBehaviour
{
    [SerializeField] float _value;
    public float Value { get => _value; set => _value = Mathf.Clamp01(value); }
}

public class tk2dUIItem : MonoBehaviour
{
    public event Action OnDown, OnUp, OnClick;
    public GameObject sendMessageTarget;
    public string SendMessageOnDownMethodName = "", SendMessageOnUpMethodName = "", SendMessageOnClickMethodName = "";

    public void SimulateDown() => Raise(OnDown, SendMessageOnDownMethodName);
    public void SimulateUp() => Raise(OnUp, SendMessageOnUpMethodName);
    public void SimulateClick() => Raise(OnClick, SendMessageOnClickMethodName);

    void Raise(Action handler, string methodName)
    {
        if (!this || !enabled || !gameObject.activeInHierarchy) return;
        handler?.Invoke();
        if (sendMessageTarget != null && !string.IsNullOrEmpty(methodName)) sendMessageTarget.SendMessage(methodName);
    }
}
