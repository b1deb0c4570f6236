/*
 * Shows the screen between play states, such as level cleared, player death, game over, campaign
 * won and the deathmatch results. The constructor picks the variant, loads its textures and starts
 * its sound. HandleInput waits for the shoot action and sends control back through
 * Global.StateChangeHandler. Update advances the animations and a frame counter that HandleInput
 * reads. Render draws the background and then the scores or rankings for the current variant,
 * reading Global score and player data.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Parkza.Engine;
using Parkza.Model;

namespace Parkza
{
    class SplashScreenState : IState
    {
        private Texture2D background;
        private Sprite sprite;
        private ScrollingBars scrollingBars;
        /// <summary>
        /// Fixed in the constructor from its parameter after any promotion; HandleInput and Render
        /// branch on it.
        /// </summary>
        private SplashStateEnum ID;
        private InputManager inputManager;
        /// <summary>
        /// Sound started by the constructor; LEVEL_FINISHED waits for it to stop, and DEATH stops
        /// it early.
        /// </summary>
        private SoundEffectInstance fanfare;
        /// <summary>
        /// Fixed 1280x720 target shared by both text renderers; Render gives it the current
        /// SpriteBatch each frame.
        /// </summary>
        private RenderSystem renderSystem = new RenderSystem(1280, 720, new Rectangle(0,0,1280, 720));
        private NumberRenderer numberRenderer;
        private StringRenderer stringRenderer;

        private Texture2D _pokalGuld;
        private Texture2D _pokalSilver;
        private Texture2D _pokalBrons;

        private string winnerName;
        private bool finished = false;

        /// <summary>
        /// Counts Update calls so a death screen cannot be skipped within its first 20 frames.
        /// </summary>
        private int framesUpdated = 0;
        /// <summary>
        /// Inside the constructor, ID means the parameter, not the field. Checks run in order and
        /// may rewrite it, so a later block sees the promoted value: DEATH becomes GAME_OVER before
        /// the death block runs, and MULTIPLAYER_WON with no survivor falls into the
        /// MULTIPLAYER_ALL_DIED block.
        /// </summary>
        public SplashScreenState(SplashStateEnum ID)
        {
            numberRenderer = new NumberRenderer(renderSystem);
            stringRenderer = new StringRenderer(renderSystem);
            inputManager = new InputManager();
            inputManager.RegisterAction(inputManager.SHOOT, new[] { Keys.Space }, new[] { Buttons.A });
            var content = new ContentRepository().GetContentManager();
            // A death that leaves no currently playing player with lives turns into the game-over
            // screen, skipping the death bars and death sound.
            if (ID == SplashStateEnum.DEATH)
            { if (GameOver()) { ID = SplashStateEnum.GAME_OVER; } }
            if (ID == SplashStateEnum.LEVEL_FINISHED)
            {
                // Clearing level 32 makes this the victory screen, but the splash sprite and
                // fanfare are still set here. The victory texture is loaded further down.
                if (Global.CurrentLevelNumber == 32)
                { ID = SplashStateEnum.GAME_FINISHED; }
                
                sprite = new Sprite("splash1");
                fanfare = Game1.SoundSystem.PlaySoundInstance("fanfare", 0.8f);
            }
            if (ID == SplashStateEnum.DEATH)
            {
                // Ten colours for the death screen backdrop, drawn under the "deadscreen" texture.
                scrollingBars = new ScrollingBars(4,
                    new Color(127, 0, 0),
                    new Color(127, 0x33, 00),
                    new Color(127, 0x6A, 00),
                    new Color(0x5B, 127, 00),
                    new Color(0x26, 127, 00),
                    new Color(0, 127, 14),
                    new Color(0, 127, 0xAA),
                    new Color(0, 127, 127),
                    new Color(0, 74, 127),
                    new Color(0, 0x13, 127));
                background = content.GetTexture("deadscreen");
                fanfare = Game1.SoundSystem.PlaySoundInstance("deadfanfare", 0.8f);
            }
            if (ID == SplashStateEnum.GAME_OVER)
            {
                background = content.GetTexture("gameover");
            }
            if (ID == SplashStateEnum.GAME_FINISHED)
            {
                background = content.GetTexture("victory");
            }
            if (ID == SplashStateEnum.MULTIPLAYER_WON)
            {
                // The first player still alive and in game is treated as the round winner.
                var winner = Global.Players.FirstOrDefault(p => p.AliveAndInGame);
                if (winner != null)
                {
                    this.winnerName = winner.Name;
                    _pokalGuld = Global.Content.GetTexture("buttons\\pokalguld");
                    _pokalSilver = Global.Content.GetTexture("buttons\\pokalsilver");
                    _pokalBrons = Global.Content.GetTexture("buttons\\pokalbrons");

                    background = Global.Content.GetTexture("meny\\menybox2");
                    sprite = new Sprite("deathmatch_win");
                    fanfare = Game1.SoundSystem.PlaySoundInstance("fanfare", 0.8f);
                }
                else
                {
                    ID = SplashStateEnum.MULTIPLAYER_ALL_DIED;
                }
            }
            if (ID == SplashStateEnum.MULTIPLAYER_ALL_DIED)
            {
                _pokalGuld = Global.Content.GetTexture("buttons\\pokalguld");
                _pokalSilver = Global.Content.GetTexture("buttons\\pokalsilver");
                _pokalBrons = Global.Content.GetTexture("buttons\\pokalbrons");

                background = Global.Content.GetTexture("meny\\menybox2");
                sprite = new Sprite("deathmatch_win");
                fanfare = Game1.SoundSystem.PlaySoundInstance("deadfanfare", 0.8f);
            }
            // Stores the final, possibly promoted, variant in the field.
            this.ID = ID;
        }

        public void HandleInput(KeyboardState ks, MouseState m)
        {
            inputManager.Update(ks, m);
            // Shoot from any in-game player dismisses the screen. Each variant has its own extra
            // condition before it changes state.
            if (inputManager.Poll(inputManager.SHOOT, Global.GetInGamePlayerIndexes()))
            {
                if (ID == SplashStateEnum.GAME_OVER || ID == SplashStateEnum.GAME_FINISHED)
                {
                    finished = true;
                    Global.StateChangeHandler.GoToLobby();
                }
                // A cleared level cannot be skipped until the fanfare has stopped.
                if (ID == SplashStateEnum.LEVEL_FINISHED && AudioFinished()){
                    finished = true;
                    Global.StateChangeHandler.SinglePlayerNextLevel();
                }
                if (ID == SplashStateEnum.DEATH && framesUpdated > 20)
                {
                    finished = true;
                    // Stops the death sound before the retry so it does not play over the
                    // restarted level.
                    if (fanfare != null && fanfare.State == SoundState.Playing)
                    {
                        fanfare.Stop();
                    }
                    Global.StateChangeHandler.SinglePlayerRetryLevel();
                }
                if (ID == SplashStateEnum.MULTIPLAYER_WON)
                {
                    finished = true;
                    Global.StateChangeHandler.StartDeathMatchStartState();
                }
                if (ID == SplashStateEnum.MULTIPLAYER_ALL_DIED)
                {
                    finished = true;
                    Global.StateChangeHandler.StartDeathMatchStartState();
                }
            }
        }

        /// <summary>
        /// True when no sound was started or it has stopped playing.
        /// </summary>
        private bool AudioFinished()
        {
            return fanfare == null || fanfare.State == SoundState.Stopped;
        }

        /// <summary>
        /// Players not currently playing are ignored. If none are playing, All over an empty set
        /// gives true, so that case counts as game over.
        /// </summary>
        private static bool GameOver()
        {
            return Global.Players.Where(p=>p.CurrentlyPlaying).All(p => p.Life < 1);
        }

        public void Update()
        {
            framesUpdated++;
            if (sprite != null)
            {
                sprite.Update();
            }
            if (scrollingBars != null)
            {
                scrollingBars.Update();
            }
            stringRenderer.Update();
        }

        /// <summary>
        /// Layers are drawn back to front: the scrolling bars, then the sprite or background, then
        /// the text for the variant.
        /// </summary>
        public void Render(SpriteBatch sb)
        {
            renderSystem.SpriteBatch = sb;
            if (scrollingBars != null)
            {
                scrollingBars.Render(renderSystem);
            }
            // These three variants draw the sprite frame; the others draw the background texture
            // if one is loaded.
            if (ID == SplashStateEnum.LEVEL_FINISHED || ID == SplashStateEnum.MULTIPLAYER_WON || ID == SplashStateEnum.MULTIPLAYER_ALL_DIED)
            {
                Utility.Draw(sb, sprite.GetTexture(), Point.Zero);
           }
            else if (background != null)
            {
                Utility.Draw(sb, background, Point.Zero);
            }
            if (ID == SplashStateEnum.LEVEL_FINISHED)
            {
                
                stringRenderer.Render(sb, "Level score: ", new Point(500, 80), 24, 26);
                stringRenderer.Render(sb, "Bonus score: ", new Point(500, 115), 24, 26);
                stringRenderer.Render(sb, "New    score: ", new Point(500, 146), 24, 26);
                // The numbers sit at x=830, to the right of the labels at x=500. Each value is
                // passed through FillOutWithLeadingZeroes(7) before drawing.
                numberRenderer.Render(sb, Global.LevelScore.FillOutWithLeadingZeroes(7), new Point(830, 80), 32, 32);
                numberRenderer.Render(sb, Global.BonusScore.FillOutWithLeadingZeroes(7), new Point(830, 110), 32, 32);
                numberRenderer.Render(sb, Global.Score.FillOutWithLeadingZeroes(7), new Point(830, 140), 32, 32);
            }
            else if(ID == SplashStateEnum.GAME_OVER){
                stringRenderer.Render(sb, "Final score: ", new Point(450, 590), 24, 24, Color.Goldenrod);
                numberRenderer.Render(sb, Global.Score.FillOutWithLeadingZeroes(7), new Point(830, 600), 32, 32);
            }
            else if (ID == SplashStateEnum.MULTIPLAYER_WON)
            {
                Utility.Draw(sb, background, Point.Zero);
                var y = 300;
                var place = 0;
                var message = "Last player standing: " + winnerName;
                // Centres the heading in a 580-wide span starting at x=370. For example, a
                // 300-wide message gives diff 140 and is drawn at x=510.
                var diff =  (580 - stringRenderer.MeasureStringWidth(message, 16)) / 2;
                stringRenderer.Render(sb, message, new Point(370+diff, 220), 16, 24, Color.SandyBrown);
                // Rows run in order of this round's score, 50 pixels apart from y=300. The left
                // trophy shows the round place (0, 1, 2 are gold, silver, bronze) and the right
                // trophy shows the overall place.
                foreach (var player in Global.Players.Where(p=>p.CurrentlyPlaying).OrderByDescending(p=> p.CurrentDeathMatchScore))
                {
                    RenderPokal(sb, place, new Vector2(405, y - 5));
                    
                    stringRenderer.Render(sb, player.Name, new Point(450, y), 16, 16, player.GetColor());
                    // Shows the running total followed by the round change, for example "12(+3)"
                    // or "7(-5)".
                    numberRenderer.Render(sb, player.DeathMatchScore + "(" + AddPlus(player.CurrentDeathMatchScore.ToString()) + ")" , new Point(707, y), 16, 24);

                    RenderPokal(sb, GetPlayerOverAllPoints(player), new Vector2(870, y-5));
                    place++;
                    y += 50;
                }
            }
            else if (ID == SplashStateEnum.MULTIPLAYER_ALL_DIED)
            {
                Utility.Draw(sb, background, Point.Zero);
                var y = 300;
                if (Global.InactivityKills)
                {
                    stringRenderer.Render(sb, "Remember, inactivity kills!", new Point(450, 220), 16, 24, Color.SandyBrown);
                }
                else
                {
                    stringRenderer.Render(sb, "All died :(", new Point(370, 220), 16, 24, Color.SandyBrown);
                }
                // Lists only players whose round score is above zero, in descending order.
                foreach (var player in Global.Players.Where(p => p.CurrentDeathMatchScore > 0).OrderByDescending(p => p.CurrentDeathMatchScore))
                {
                    stringRenderer.Render(sb, player.Name, new Point(450, y), 16, 16, player.GetColor());
                    numberRenderer.Render(sb, player.DeathMatchScore + "(" + AddPlus(player.CurrentDeathMatchScore.ToString()) + ")", new Point(707, y), 16, 24);

                    y += 50;
                }
            }
        }

        /// <summary>
        /// Zero-based rank of the player among currently playing players by total deathmatch score.
        /// IndexOf gives -1 if the player is not in that list.
        /// </summary>
        private int GetPlayerOverAllPoints(Player x)
        {
            return Global.Players.Where(p => p.CurrentlyPlaying).OrderByDescending(p => p.DeathMatchScore).ToList().IndexOf(x);
        }

        /// <summary>
        /// Places 0, 1 and 2 draw gold, silver and bronze, and higher places draw nothing. Any
        /// value below 1, including -1, keeps gold.
        /// </summary>
        private void RenderPokal(SpriteBatch sb, int counter, Vector2 vector2)
        {
            var p = _pokalGuld;
            if (counter == 1)
            {
                p = _pokalSilver;
            }
            if (counter == 2)
            {
                p = _pokalBrons;
            }
            if (counter > 2)
            {
                return;
            }
            sb.Draw(p, vector2.ToRectangle(32, 32), Color.White);
        }

        /// <summary>
        /// Prefixes "+" unless the text is already negative: "3" gives "+3", "0" gives "+0", and
        /// "-5" is left unchanged.
        /// </summary>
        private string AddPlus(string s)
        {
            if (s.StartsWith("-"))
            {
                return s;
            }
            return "+" + s;
        }

        public void Init()
        {
            
        }
    }
}
