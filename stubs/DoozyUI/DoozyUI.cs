// Stand-in for DoozyUI (DoozyUI): a small working replacement. A UIElement shows or hides its
// screen's GameObject (so a hidden screen's scripts stop); a UIButton runs the click actions that the
// scene wires to it, unless it is disabled or not on screen.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DoozyUI
{
    public class UIElement : MonoBehaviour
    {
        public void Show(bool instantAction) => gameObject.SetActive(true);
        public void Hide(bool instantAction) => gameObject.SetActive(false);
    }

    public class UIButton : MonoBehaviour
    {
        public enum ButtonActionType
        {
            OnClick
        }

        public readonly List<Action> OnClick = new List<Action>();
        public bool Interactable { get; private set; } = true;

        public void EnableButton() => Interactable = true;
        public void DisableButton() => Interactable = false;

        /// <summary>A press: runs the click actions when the button is enabled and on screen.</summary>
        public void Click()
        {
            if (!Interactable || !gameObject.activeInHierarchy) return;
            OnClick.ForEach(action => action());
        }
    }

    public class UIManager
    {
        public static UIManager Instance { get; } = new UIManager();

        public void SendButtonAction(UIButton button, UIButton.ButtonActionType actionType) => button.Click();
    }
}
