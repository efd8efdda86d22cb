/*
 * Plays the shared click sound whenever the tk2dUIItem on this GameObject is clicked.
 */
using UnityEngine;

namespace TimeManagerEngine
{
    public class ButtonSound : MonoBehaviour
    {
#pragma warning disable 0108
        private tk2dUIItem item;
#pragma warning restore 0108
        void Awake()
        {
            // Requires a tk2dUIItem on the same object.
            item = GetComponent<tk2dUIItem>();
            item.OnClick += OnClick;
        }

        void OnClick()
        {
            AudioManager.I.PlaySound(AudioClipId.sound_btn_click);
        }
    }
}
