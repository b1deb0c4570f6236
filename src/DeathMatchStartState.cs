/*
 * Runs the deathmatch lobby screen, where players join or leave with buttons on their own pads.
 * Any in-game player can pick a level and a starting life count and start the match. HandleInput
 * refreshes the input manager first, then applies the shared menu controls, and finally checks
 * every pad for joins and leaves. Render draws the current level name and life count, arrows and a
 * highlight on the focused row, and four player slots. Each slot shows a name, a score and a
 * trophy by rank when the score is nonzero. Trial mode offers fewer levels and caps the lobby at
 * two in-game players.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Parkza.Engine;
using Parkza.Model;

namespace Parkza
{
    internal class DeathMatchStartState : IState
    {
        private Texture2D background;
        /// <summary>
        /// Level choices in menu order. In trial mode only the two levels added unconditionally are
        /// present, so the same index names different levels in the two modes.
        /// </summary>
        private readonly List<DeathMatchLevel> deathMatchLevels = new List<DeathMatchLevel>();
        private InputManager inputManager;
        private Texture2D tojoinTexture;
        private Texture2D trialModeFull;
        private Texture2D toleaveTexture;
        private Texture2D thumbstickL;
        private Texture2D thumbstickR;

        private Texture2D _pokalGuld;
        private Texture2D _pokalSilver;
        private Texture2D _pokalBrons;
        /// <summary>
        /// Index into deathMatchLevels, kept within 0 to Count - 1 by the left and right controls,
        /// without wrapping.
        /// </summary>
        private int currentLevel;

        /// <summary>
        /// Row with focus: 0 is the level row and 1 is the starting life row. The up and down
        /// controls keep it in that range.
        /// </summary>
        private int rowSelected;
        /// <summary>
        /// Lives handed to the play state when the match starts, adjustable from 1 to 5.
        /// </summary>
        private int startLife = 1;

        private NumberRenderer numberRenderer;
        private StringRenderer stringRenderer;

        public DeathMatchStartState()
        {
            numberRenderer = new NumberRenderer(RenderSystem.GetWholeScreen());
            stringRenderer = new StringRenderer(RenderSystem.GetWholeScreen());
            background = Global.Content.GetTexture("deathlobby");
            tojoinTexture = Global.Content.GetTexture("buttons\\tojoin");
            trialModeFull = Global.Content.GetTexture("buttons\\maxplayers");
            toleaveTexture = Global.Content.GetTexture("buttons\\toleave");
            thumbstickL = Global.Content.GetTexture("buttons\\thumbstick");
            thumbstickR = Global.Content.GetTexture("buttons\\thumbstickR");

            _pokalGuld = Global.Content.GetTexture("buttons\\pokalguld");
            _pokalSilver = Global.Content.GetTexture("buttons\\pokalsilver");
            _pokalBrons = Global.Content.GetTexture("buttons\\pokalbrons");
            inputManager = new InputManager();

            // The trial flag is refreshed from the platform before the level list is built,
            // because it decides which levels are offered.
            Global.IsTrialMode = Guide.IsTrialMode;
            if (!Global.IsTrialMode)
            {
                // The Random entry comes first, so in full mode it is the default selection at
                // index 0.
                deathMatchLevels.Add(new DeathMatchLevel("Random", "random"));
            }
            deathMatchLevels.Add(new DeathMatchLevel("Speed hell", "deathmatch1"));
            deathMatchLevels.Add(new DeathMatchLevel("Blocky city", "deathmatch4"));
            if (!Global.IsTrialMode)
            {
                deathMatchLevels.Add(new DeathMatchLevel("Jumpy space", "deathmatch3"));
                deathMatchLevels.Add(new DeathMatchLevel("Funky forest", "deathmatch2"));
                deathMatchLevels.Add(new DeathMatchLevel("Cliffhanger", "deathmatch5"));
                deathMatchLevels.Add(new DeathMatchLevel("Chilly town", "deathmatch6"));
                deathMatchLevels.Add(new DeathMatchLevel("Moving woods", "deathmatch7"));
                deathMatchLevels.Add(new DeathMatchLevel("Tree of mines", "deathmatch8"));
            }

            // Names are refreshed so that signed-in gamers show their gamertag in the player
            // slots.
            Global.PlayerFactory.UpdatePlayerNames();
            // SHOOT and JUMP are polled per pad for joining and leaving. The remaining actions
            // drive the shared menu.
            inputManager.RegisterAction(inputManager.SHOOT, Keys.Space, new[] { Buttons.A });
            inputManager.RegisterAction(inputManager.JUMP, Keys.LeftControl, new[] { Buttons.X });
            inputManager.RegisterAction(inputManager.START, Keys.Enter, new[] { Buttons.Start });
            inputManager.RegisterAction(InputManager.BACK, Keys.Back, new[] { Buttons.Back });

            inputManager.RegisterAction(inputManager.MOVE_LEFT, new[] { Keys.A, Keys.Left }, new[] { Buttons.LeftThumbstickLeft, Buttons.DPadLeft });
            inputManager.RegisterAction(inputManager.MOVE_RIGHT, new[] { Keys.D, Keys.Right }, new[] { Buttons.LeftThumbstickRight, Buttons.DPadRight });
            inputManager.RegisterAction(inputManager.MOVE_UP, new[] { Keys.W, Keys.Up }, new[] { Buttons.LeftThumbstickUp, Buttons.DPadUp });
            inputManager.RegisterAction(inputManager.MOVE_DOWN, new[] { Keys.S, Keys.Down }, new[] { Buttons.LeftThumbstickDown, Buttons.DPadDown });

            // Every existing player is reset to one life here. The chosen startLife only reaches
            // the play state through StartDeathMatchPlayState.
            Global.Players.ForEach(p => p.Life = 1);
        }

        public void HandleInput(KeyboardState ks, MouseState m)
        {
            // The input manager must be updated first, so that every Poll below reads this frame's
            // input.
            inputManager.Update(ks, m);
            HandleAdminControls();

            // Every pad index is checked, including pads with no player yet, so a new pad can join
            // by pressing A or Space.
            foreach (PlayerIndex x in Utility.AllPlayerIndex)
            {
                CheckForPlayerJoin(x);
                CheckForPlayerLeave(x);
            }
        }
        
        /// <summary>
        /// Polls only the indexes of in-game players, so a pad that has not joined cannot start,
        /// back out or change settings.
        /// </summary>
        private void HandleAdminControls()
        {
            if (inputManager.Poll(inputManager.START, Global.GetInGamePlayerIndexes()))
            {
                // A match needs at least two in-game players. Pressing Start with one player
                // joined does nothing.
                if (Global.Players.Count(p => p.InGame) > 1)
                {
                    string script = deathMatchLevels[currentLevel].Script;
                    // For the Random choice, a concrete level script is drawn with GetRandom(1)
                    // and passed on in place of the random marker.
                    if (deathMatchLevels[currentLevel].Script == "random")
                    {
                        script = deathMatchLevels.GetRandom(1).Script;
                    }
                    Global.StateChangeHandler.StartDeathMatchPlayState(startLife, script);
                }
            }

            if (inputManager.Poll(InputManager.BACK, Global.GetInGamePlayerIndexes()))
            {
                Global.StateChangeHandler.GoToLobby(false);
            }

            if (inputManager.Poll(inputManager.MOVE_DOWN, Global.GetInGamePlayerIndexes()) && rowSelected < 1)
            {
                rowSelected++;
            }
            if (inputManager.Poll(inputManager.MOVE_UP, Global.GetInGamePlayerIndexes()) && rowSelected > 0)
            {
                rowSelected--;
            }

            // Left and right act on the focused row. On row 0 they step through the levels; on row
            // 1 they change startLife within 1 to 5, so pressing right at 5 leaves it at 5.
            if (inputManager.Poll(inputManager.MOVE_RIGHT, Global.GetInGamePlayerIndexes()))
            {
                if (rowSelected == 0)
                {
                    if (currentLevel < deathMatchLevels.Count - 1)
                    {
                        currentLevel++;
                    }
                }
                else
                {
                    if (startLife < 5)
                        startLife++;
                }
            }
            if (inputManager.Poll(inputManager.MOVE_LEFT, Global.GetInGamePlayerIndexes()))
            {
                if (rowSelected == 0)
                {
                    if (currentLevel > 0)
                    {
                        currentLevel--;
                    }
                }
                else
                {
                    if (startLife > 1)
                        startLife--;
                }
            }
        }

        /// <summary>
        /// Pressing X or Left Control takes the pad's player out of the game. The player stays in
        /// Global.Players, so its slot and ID remain.
        /// </summary>
        private void CheckForPlayerLeave(PlayerIndex x)
        {
            if (inputManager.Poll(inputManager.JUMP, x))
            {
                Global.IsTrialMode = Guide.IsTrialMode;
                Player player = Global.Players.FirstOrDefault(p => p.PlayerIndex == x);

                if (player != null && player.InGame)
                {
                    player.InGame = false;
                }
            }
        }

        /// <summary>
        /// Pressing A or Space joins the pad's player. The first time a pad is seen, a player is
        /// created and registered for it.
        /// </summary>
        private void CheckForPlayerJoin(PlayerIndex x)
        {
            if (inputManager.Poll(inputManager.SHOOT, x))
            {
                // The limit is checked first, so in trial mode with two players in game no further
                // player is created or joined.
                if (TrialModeLimitReached()) return;

                Player player = Global.Players.FirstOrDefault(p => p.PlayerIndex == x);
                if (player == null)
                {
                    player = Global.PlayerFactory.CreatePlayerAndAddToGlobalPlayers(x);
                }

                if (!player.InGame)
                {
                    player.JoinGame();
                }
            }
        }

        /// <summary>
        /// True only in trial mode with more than one in-game player; for example, two joined
        /// players in trial mode give true, so joining stops at two. Each call also refreshes the
        /// global trial flag.
        /// </summary>
        private static bool TrialModeLimitReached()
        {
            Global.IsTrialMode = Guide.IsTrialMode;
            return Global.IsTrialMode && Global.Players.Count(p => p.InGame) > 1;
        }

        public void Update()
        {
            stringRenderer.Update();
        }

        public void Render(SpriteBatch sb)
        {
            Utility.Draw(sb, background, Point.Zero);
            stringRenderer.Render(sb, deathMatchLevels[currentLevel].Name, new Point(590, 178), letterWidth: 24, letterHeight: 24);
            numberRenderer.Render(sb, startLife.ToString(), new Point(585, 250), letterWidth: 30, letterHeight: 30);
            // The arrows bracket the focused row. Row 0 sits at y 160, with the right arrow at x
            // 915 past the wide level name; row 1 sits at y 235, with the right arrow at x 640
            // beside the life number.
            int thumbstickY = rowSelected == 0 ? 160 : 235;
            int thumbstickRight = rowSelected == 0 ? 915 : 640;
            Utility.Draw(sb, thumbstickL, new Point(500, thumbstickY));
            Utility.Draw(sb, thumbstickR, new Point(thumbstickRight, thumbstickY));

            // A half-transparent white box highlights the focused row: wide for the level name,
            // narrow for the single life digit.
            if (rowSelected == 0)
                sb.Draw(Global.White, new Rectangle(567, 170, 338, 50), Color.White * 0.5f);
            else
                sb.Draw(Global.White, new Rectangle(567, 240, 63, 50), Color.White * 0.5f);

            int textXPos = 350;
            int yPos = 360;
            // The four slots follow list order in Global.Players, not PlayerIndex, each drawn 50
            // pixels below the last, so slot 2 lands at y 460.
            for (int i = 0; i < 4; i++)
            {
                // When the list holds fewer than four players, the missing slots are null and are
                // drawn as empty join slots.
                Player p = Global.Players.Count > i ? Global.Players[i] : null;
                if (p != null && p.InGame)
                {
                    stringRenderer.Render(sb, p.Name, new Point(textXPos, yPos), letterWidth: 16, letterHeight: 16, color:p.GetColor());

                    Utility.Draw(sb, toleaveTexture, textXPos + 264, yPos, Color.White);
                    numberRenderer.Render(sb, p.DeathMatchScore.ToString(), new Point(840, yPos), letterWidth: 24, letterHeight: 24);

                    // A player with a score of zero gets no trophy, even when ranked first.
                    if (p.DeathMatchScore != 0)
                    {
                        RenderPokal(sb, GetPlayerOverAllPoints(p), new Vector2(808, yPos));
                    }
                }
                else
                {
                    // Once the trial limit is reached, empty slots show the trial-full image
                    // instead of the join prompt.
                    if (TrialModeLimitReached())
                    {
                        Utility.Draw(sb, trialModeFull, textXPos, yPos, Color.White);
                    }
                    else
                    {
                        Utility.Draw(sb, tojoinTexture, textXPos, yPos, Color.White);
                    }
                }
                yPos += 50;
            }
        }

        /// <summary>
        /// Returns the player's zero-based rank among in-game players by descending
        /// DeathMatchScore. OrderByDescending is stable, so tied players keep their Global.Players
        /// order. For example, players scoring 3 and 5 get ranks 1 and 0.
        /// </summary>
        private int GetPlayerOverAllPoints(Player x)
        {
            var session = Global.Players.Where(p => p.InGame).OrderByDescending(p => p.DeathMatchScore).ToList();

            return session.IndexOf(x);
        }

        /// <summary>
        /// Maps rank 0 to gold, 1 to silver and 2 to bronze, each drawn 24 by 24. Any rank above 2
        /// returns before drawing.
        /// </summary>
        private void RenderPokal(SpriteBatch sb, int counter, Vector2 vector2)
        {
            Texture2D texture = _pokalGuld;
            if (counter == 1)
            {
                texture = _pokalSilver;
            }
            if (counter == 2)
            {
                texture = _pokalBrons;
            }
            if (counter > 2)
            {
                return;
            }
            sb.Draw(texture, Utility.ToRectangle(vector2, 24, 24), Color.White);
        }

        public void Init()
        {
        }
    }
}
