/*
 * Offers one menu action on the error view: a reconnect entry bound to the inherited
 * ReconnectCommand, with a localized label and the connect icon, rebuilt as a new list on every
 * read.
 */
using System.Collections.Generic;
using Prilatix.NorvoLix.GUI.Base;
using Prilatix.NorvoLix.Language;
using Prilatix.SOLRIBEX.ContentMenuPanel;

namespace Prilatix.NorvoLix.GUI.ViewModels
{
    public class ErrorViewModel : NorvoLixViewModelBase
    {
        public override List<ContentMenuItem> Actions => new List<ContentMenuItem>
        {
            new ContentMenuItem
            {
                Command = ReconnectCommand,
                Content = Resources.menu_messages_reconnectLabel,
                Icon = "Icon.Connect"
            }
        };
    }
}
