using System;
using System.Windows.Forms;

namespace RecoveryUI
{
    /// <summary>
    /// Raised by an option page when the buttons it wants on the main menu change.
    /// </summary>
    public delegate void OnOptionPageInfoUpdated(OptionPageBase page);

    /// <summary>
    /// Base of the option pages the main menu shows in its page area. A page tells the main menu which button
    /// set to show and what each button says and does (GetActiveInfo).
    /// </summary>
    public class OptionPageBase : UserControl
    {
        public OnOptionPageInfoUpdated PageInfoUpdated { get; set; }

        protected void NotifyPageInfoUpdated()
        {
            if (PageInfoUpdated != null)
            {
                PageInfoUpdated(this);
            }
        }

        public virtual ActiveInfo GetActiveInfo()
        {
            return new ActiveInfo(ActiveInfo.MainMenuButtonSet.None);
        }

        /// <summary>
        /// The main menu buttons a page wants: the button set and, for each button, its text and handlers.
        /// </summary>
        public class ActiveInfo
        {
            public enum MainMenuButtonSet
            {
                None,
                One,
                Two,
                Image,
                ONLY_BACK,
                Cancel,
                decrypt_cancle
            }

            public struct ButtonInfo
            {
                /// <summary>Text of the button; a button without text is hidden.</summary>
                public string ButtonText;

                /// <summary>Raised through the button's Clicked event (the check step).</summary>
                public EventHandler ClickedEventHandler;

                /// <summary>Raised through the button's Click event (the action step).</summary>
                public EventHandler ClickEventHandler;

                public ButtonInfo(string buttonText, EventHandler clickedEventHandler, EventHandler clickEventHandler)
                {
                    ButtonText = buttonText;
                    ClickedEventHandler = clickedEventHandler;
                    ClickEventHandler = clickEventHandler;
                }
            }

            public MainMenuButtonSet ButtonSet { get; private set; }

            public ButtonInfo[] ButtonInfoSet { get; private set; }

            public ActiveInfo(MainMenuButtonSet buttonSet, params ButtonInfo[] buttonInfoSet)
            {
                ButtonSet = buttonSet;
                ButtonInfoSet = buttonInfoSet ?? new ButtonInfo[0];
            }
        }
    }
}
