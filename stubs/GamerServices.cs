// Stand-in for Microsoft.Xna.Framework.GamerServices (Xbox LIVE: Guide, trial and store, sign-in),
// which MonoGame does not have. Nobody is signed in, the game stays in trial mode and the store
// sells nothing; message boxes are written to the console and answered with their first button.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum MessageBoxIcon
    {
        Error,
        Warning
    }

    public static class Guide
    {
        public static bool SimulateTrialMode { get; set; }

        public static bool IsTrialMode
        {
            get { return true; }
        }

        public static bool IsVisible
        {
            get { return false; }
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
        }

        public static IAsyncResult BeginShowMessageBox(string title, string text, IEnumerable<string> buttons, int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            Console.WriteLine("{0}: {1}", title, text);
            var result = new CompletedAsyncResult(state, 0);
            if (callback != null)
                callback(result);
            return result;
        }

        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return (int?)((CompletedAsyncResult)result).Value;
        }
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent { get; set; }
    }

    public class SignedInGamer
    {
        public PlayerIndex PlayerIndex { get; set; }
        public string Gamertag { get; set; }
        public GamerPrivileges Privileges { get; set; }
    }

    public class SignedInGamerCollection : List<SignedInGamer>
    {
        public SignedInGamer this[PlayerIndex index]
        {
            get { return Find(p => p.PlayerIndex == index); }
        }
    }

    public static class Gamer
    {
        public static readonly SignedInGamerCollection SignedInGamers = new SignedInGamerCollection();
    }

    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game)
        {
        }
    }
}
