/*
 * Runs the main menu screen as a game state: the constructor loads textures, opens the marketplace
 * at once when a trial has ended, and builds the menu, after which HandleInput, Update and Render
 * are the per-frame entry points. Menu items hand off to the state change handler for new game,
 * world skip and deathmatch, or open Guide dialogs for buying and quitting. The buymode flag links
 * a marketplace call to Update: once the Guide closes, Update rereads trial status, may jump
 * straight into play, and otherwise rebuilds the menu. Render cycles three banner textures on a
 * frame counter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Parkza.Model;
using Microsoft.Xna.Framework.GamerServices;
using Parkza.States;
using Parkza.Engine;

namespace Parkza
{
    class Lobby : IState
    {
        private InputManager inputManager;
        private Texture2D background;
        private StringRenderer stringRenderer = new StringRenderer(null);
        private Texture2D thatsCool;
        private Texture2D shootAndJump;
        private Texture2D yeah;
        private Texture2D trialModeTexture;
        public Meny meny { get; set; }
        List<Ball> balls = new List<Ball>();
        RenderSystem renderSystem = RenderSystem.GetWholeScreen();
        PixelTextureControl ptc = null;
        Texture2D boxTexture;
        /// <summary>
        /// Set only after the marketplace has actually been opened; Update watches it to learn when
        /// the Guide closes and purchase status must be reread.
        /// </summary>
        bool buymode = false;
        public Lobby(bool showTrialEnded)
        {
            inputManager = new InputManager();
            background = Global.Content.GetTexture("introscenes\\intro1");
            
            boxTexture = Global.Content.GetTexture("meny\\menybox");
            // A single decorative ball starting at the top-left corner with a movement vector of
            // (3, 3), drawn behind the menu box.
            balls.Add(new Ball(Vector2.Zero, null)
            {
                texture = Global.Content.GetTexture("ball"),
                MovementVector = new Vector2(3, 3)
            });

            thatsCool = Global.Content.GetTexture("buttons\\thatscool");
            shootAndJump = Global.Content.GetTexture("buttons\\jumpandshoot");
            yeah = Global.Content.GetTexture("buttons\\yeah");

            trialModeTexture = Global.Content.GetTexture("buttons\\trialmode");

            // Kept for Update, which after a purchase attempt uses it to decide whether to resume
            // play or just rebuild the menu.
            this.showTrialEnded = showTrialEnded;
            if (showTrialEnded)
                ShowMarketPlace();

            Global.LoadSkipWorld();
            Game1.SoundSystem.StopMusic();

            // The menu reads Global.IsTrialMode to decide whether a buy item appears, which is why
            // Update calls this again after the marketplace closes.
            CreateMeny();
            
        }

        /// <summary>
        /// Buy-item handler for the player who selected it: opens the marketplace if that player is
        /// signed in with purchase rights, otherwise shows a sign-in message box. Guide calls are
        /// skipped while the Guide is already visible, and exceptions from them are swallowed so
        /// the menu keeps running.
        /// </summary>
        void ShowMarketPlace(PlayerIndex obj)
        {
            var signedInGamer = Gamer.SignedInGamers.Cast<SignedInGamer>().Where(p => p.PlayerIndex == obj).FirstOrDefault();
            if (signedInGamer != null && signedInGamer.Privileges.AllowPurchaseContent)
            {
                try
                {
                    if (!Guide.IsVisible)
                    {
                        Guide.ShowMarketplace(signedInGamer.PlayerIndex);

                        // Reached only when ShowMarketplace returned without throwing, so Update
                        // rechecks trial status only after a marketplace was really shown.
                        buymode = true;
                        
                    }
                    
                }
                catch { }
            }
            else
            {
                try
                {
                    if (!Guide.IsVisible)
                    {
                        Guide.BeginShowMessageBox("Sign in", "To buy the game you must be signed in and have the right privileges.", new List<string>{ "Ok" }, 0, MessageBoxIcon.Error, msgboxcallback, "Z1412");
                    }
                }
                catch { }
            }
            
        }

        /// <summary>
        /// Used when the lobby opens because the trial ended: takes the first signed-in gamer who
        /// is both an in-game player and allowed to buy content. If none qualifies, players are
        /// reset through StateChangeHandler before the sign-in notice is shown.
        /// </summary>
        void ShowMarketPlace()
        {
            var signedInGamer = Gamer.SignedInGamers
                .Cast<SignedInGamer>()
                .Where(p => Global.GetInGamePlayerIndexes().Any(z => z == p.PlayerIndex))
                .Where(p=>p.Privileges.AllowPurchaseContent)
                .FirstOrDefault(p => Global.GetInGamePlayerIndexes().Any(z => z == p.PlayerIndex));
            if (signedInGamer != null && signedInGamer.Privileges.AllowPurchaseContent)
            {
                try
                {
                    if (!Guide.IsVisible)
                    {
                        Guide.ShowMarketplace(signedInGamer.PlayerIndex);

                        buymode = true;

                    }

                }
                catch { }
            }
            else
            {
                StateChangeHandler.ResetAllPlayers();
                try
                {
                    if (!Guide.IsVisible)
                    {
                        Guide.BeginShowMessageBox("Sign in", "To buy the game you must be signed in and have the right privileges.", new List<string> { "Ok" }, 0, MessageBoxIcon.Error, msgboxcallback, "Z1412");
                    }
                }
                catch { }
            }

        }

        /// <summary>
        /// Completes the asynchronous message box; the sign-in notice has a single button, so the
        /// result is not needed.
        /// </summary>
        private void msgboxcallback(IAsyncResult ar)
        {
            Guide.EndShowMessageBox(ar);
        }

        /// <summary>
        /// Rebuilds the menu from scratch, replacing meny and registering it on the shared
        /// inputManager; called from the constructor and again from Update after the marketplace
        /// closes.
        /// </summary>
        void CreateMeny()
        {
            meny = new Meny(0, 0, false);
            meny.RegisterInputManager(inputManager);
            inputManager.RegisterAction(InputManager.BACK, Keys.Escape, new Buttons[] { Buttons.Back }, false, false);
            // New game and quit use OnSelectedBy to receive the selecting player's index, which
            // becomes the campaign starter; world skip and deathmatch use OnSelected and ignore
            // who chose them.
            meny.Items.Add(new TextureMenyItem()
            {
                Texture = Global.Content.GetTexture("meny\\newgame"),
                OnSelectedBy = new Action<PlayerIndex>(player => NewGame(player))
            });

            meny.Items.Add(new TextureMenyItem()
            {
                Texture = Global.Content.GetTexture("meny\\worldskip"),
                OnSelected = new Action(WorldSkip)
            });

            meny.Items.Add(new TextureMenyItem()
            {
                Texture = Global.Content.GetTexture("meny\\deathmatch"),
                OnSelected = new Action(DeathMatch)
            });

            // The buy entry exists only in trial mode, so quit moves up one slot when it is
            // absent.
            if (Global.IsTrialMode)
            {
                meny.Items.Add(new TextureMenyItem()
                {
                    Texture = Global.Content.GetTexture("meny\\buy"),
                    OnSelectedBy = new Action<PlayerIndex>(ShowMarketPlace)
                });
            }
            meny.Items.Add(new TextureMenyItem()
            {
                Texture = Global.Content.GetTexture("meny\\quit"),
                OnSelectedBy = new Action<PlayerIndex>(Quit)
            });

            // Stacks items at x = 500, 100 pixels apart from y = 150: with the buy item, quit is
            // item i = 4 at y = 550; without it, i = 3 at y = 450. Every item added above is a
            // TextureMenyItem, so the cast holds.
            int i = 0;
            foreach (var item in meny.Items)
            {
                var tem = item as TextureMenyItem;
                tem.Rectangle = new Rectangle(500, 150 + (100 * i), tem.Texture.Width, tem.Texture.Height);
                i++;
            }
            // The first item, new game, starts highlighted.
            meny.SelectedIndex = 0;
            meny.SelectedItem.Selected = true;
        }

        /// <summary>
        /// Asks for confirmation with "No" (button index 1) as the default button.
        /// </summary>
        private void Quit(PlayerIndex obj)
        {
            try
            {
                if (!Guide.IsVisible)
                {
                    Guide.BeginShowMessageBox("Quit", "Really want to quit?", new List<string> { "Yeah", "No" }, 1, MessageBoxIcon.Warning, quitcallback, "Z1413");
                }
            }
            catch { }
        }

        /// <summary>
        /// Only "Yeah" (index 0) pops this state; a cancelled dialog or a thrown exception leaves
        /// result null and the lobby stays.
        /// </summary>
        private void quitcallback(IAsyncResult ar)
        {
            int? result=null;
             try
               {
                   result = Guide.EndShowMessageBox(ar);
                }catch {}
            if (result != null && result == 0)
                Parkza.Model.Global.StateMachine.PopState();
         }

       
        bool showTrialEnded;

        void NewGame(PlayerIndex starter)
        {
            Global.StateChangeHandler.StartSinglePlayerCampaign(0, starter);
        }

        void DeathMatch()
        {
            Global.StateChangeHandler.StartDeathMatchStartState();
        }

        void WorldSkip()
        {
            Global.StateChangeHandler.StartWorldSkipState();
        }

        /// <summary>
        /// The input manager is updated before the menu reads it. The menu only takes input from
        /// in-game players, but Back from any player index opens the quit dialog.
        /// </summary>
        public void HandleInput(KeyboardState ks, MouseState m)
        {

            inputManager.Update(ks, m);
            meny.HandleInput(inputManager, Global.GetInGamePlayerIndexes());
            foreach (var player in Utility.AllPlayerIndex)
            {
                if (inputManager.Poll(InputManager.BACK, player))
                    Quit(player);
            }
        }
        /// <summary>
        /// Frame counter for the banner cycle; Render sets it to -120 once it passes 780, leaving a
        /// pause before the banners reappear.
        /// </summary>
        int animationLoopCounter = 0;
        public void Update()
        {
            animationLoopCounter++;
            balls.ForEach(p => p.Update(null));
            stringRenderer.Update();
            
            // Guide.IsVisible turns false once the marketplace closes; only then is trial status
            // copied from the Guide.
            if (buymode && !Guide.IsVisible)
            {
                Global.IsTrialMode = Guide.IsTrialMode;
                buymode = false;
                // When the lobby opened because the trial ended, a completed purchase returns
                // straight to play without rebuilding the menu; if still in trial, players are
                // reset and the menu is rebuilt.
                if (showTrialEnded)
                {
                    if (!Global.IsTrialMode)
                    {
                        Global.StateChangeHandler.StartSinglePlayerPlayState();
                        return;
                    }
                    else
                        StateChangeHandler.ResetAllPlayers();
                }
                // Rebuilt so the buy item disappears once the game is no longer in trial mode.
                CreateMeny();
            }
        }



        
        /// <summary>
        /// Draw order is background, banner, balls, menu box, menu, then the trial badge, so each
        /// layer overlays the ones before it.
        /// </summary>
        public void Render(SpriteBatch sb)
        {
            renderSystem.SpriteBatch = sb;
            Utility.Draw(sb, background, Point.Zero);
            
            
            // Banner timeline by counter value: jump-and-shoot for 151 to 379, that's-cool for 381
            // to 579, yeah from 581 until the reset; at exactly 380 and 580 no banner is drawn.
            if (animationLoopCounter > 150 && animationLoopCounter < 380)
            {
                
                renderSystem.Draw(shootAndJump, new Point(825, 75));
            }
            if (animationLoopCounter > 380 && animationLoopCounter < 580)
            {
                renderSystem.Draw(thatsCool, new Point(0, 96));
            }

            if (animationLoopCounter > 580)
            {
                renderSystem.Draw(yeah, new Point(825, 75));
            }
            // The reset comes after yeah has been drawn at 781; counts from -119 up to 150 then
            // draw no banner before the cycle repeats.
            if (animationLoopCounter > 780)
            {
                animationLoopCounter = -120;
            }
            balls.ForEach(p => p.Render(renderSystem));
            Utility.Draw(sb, boxTexture, Point.Zero);
            meny.Draw(sb);

            if (Global.IsTrialMode)
                Utility.Draw(sb, trialModeTexture, new Point(520, 60));
        }


        /// <summary>
        /// All setup happens in the constructor, so nothing is needed here.
        /// </summary>
        public void Init()
        {

        }
    }
}
