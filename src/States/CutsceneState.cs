/*
 * Plays a short map cutscene between single-player levels, in which a player sprite walks along a
 * list of waypoints over a background. On level 0, a sun first slides across the screen before the
 * walk begins. Init must run before Update: it checks the level number, starts the music and fills
 * the waypoint list through SetUpScene. Update moves the sprite toward the first waypoint, drops
 * each waypoint it reaches, and sets Finished once none are left. Any in-game player pressing A or
 * Space skips straight to the single-player play state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Parkza.Engine;
using Parkza.Model;

namespace Parkza.States
{
    internal class CutsceneState : IState
    {
        private InputManager inputManager;

        private Texture2D background;
        private RenderSystem renderSystem;
        private Texture2D overlay;
        private Sprite playerSprite;
        private Vector2 playerPos;
        private Vector2 playerMovementVector;
        private Texture2D sunTexture;
        /// <summary>
        /// The sun's intro ends once its X reaches this target.
        /// </summary>
        private Vector2 sunTarget = new Vector2(925, 150);
        private Vector2 sunPosition = new Vector2(0, 150);
        private int currentLevel;
        /// <summary>
        /// Waypoints are walked in order, and the first entry is always the current target.
        /// </summary>
        private List<Vector2> targets = new List<Vector2>();

        public CutsceneState()
        {
            inputManager = new InputManager();
            inputManager.RegisterAction(inputManager.SHOOT, new[] { Keys.Space }, new[] { Buttons.A });
            background = Global.Content.GetTexture("cutsceneskiss");
            overlay = Global.Content.GetTexture("overlay");
            sunTexture = Global.Content.GetTexture("ball");

            playerSprite = new Sprite("player") { scale = 0.5f };
            playerSprite.SetAnimation("moveright");
            renderSystem = RenderSystem.GetRenderSystem();
        }

        public void HandleInput(KeyboardState ks, MouseState m)
        {
            inputManager.Update(ks, m);

            // Skipping works at any point, without waiting for Finished.
            if (inputManager.Poll(inputManager.SHOOT, Global.GetInGamePlayerIndexes().ToList()))
            {
                StartPlayState();
            }
        }

        private static void StartPlayState()
        {
            Global.StateChangeHandler.StartSinglePlayerPlayState();
        }

        public void Update()
        {
            // An empty list means the walk is done, which also covers a level number that set up
            // no waypoints.
            if (targets.Count == 0)
            {
                Finished = true;
                return;
            }

            // On level 0 the player waits while the sun moves two direction steps per tick from X
            // 0 toward X 925.
            if (currentLevel == 0 && sunPosition.X < sunTarget.X)
            {
                sunPosition += Utility.Multiply(Utility.GetDirectionVector(sunTarget, sunPosition), 2);
                return;
            }

            playerMovementVector = Utility.GetDirectionVector(targets.First(), playerPos);

            // Only the horizontal direction picks the animation, so a purely vertical step uses
            // moveleft.
            if (playerMovementVector.X > 0)
            {
                playerSprite.SetAnimation("moveright");
            }
            else
            {
                playerSprite.SetAnimation("moveleft");
            }

            playerPos += playerMovementVector;
            playerSprite.Update();

            // A waypoint counts as reached within a tolerance of 5. The shooting animation then
            // shows until the next Update sets a walking animation again.
            if (Utility.FuzzyEquals(playerPos, targets.First(), 5))
            {
                targets.RemoveAt(0);
                playerSprite.SetAnimation("shooting");
            }
        }

        public void Render(SpriteBatch sb)
        {
            renderSystem.SpriteBatch = sb;

            renderSystem.Draw(background, Point.Zero);
            // This uses the same condition as Update, so the sun is drawn only while it is still
            // moving.
            if (currentLevel == 0 && sunPosition.X < sunTarget.X)
                renderSystem.Draw(sunTexture, Utility.ToRectangle(sunPosition, 128, 128), Color.White);

            playerSprite.Render(renderSystem, Utility.ToPoint(playerPos));
            // The overlay is drawn last so that it covers both the scene and the sprite.
            Utility.Draw(sb, overlay, Point.Zero);
        }

        public void Init()
        {
            // Scenes exist for level 0 and for every third level starting from 1, excluding 31;
            // for example, 4 and 28 qualify but 5 does not. Any other level number throws.
            bool isValidCutsceneLevel = (Global.CurrentLevelNumber % 3 == 1 || Global.CurrentLevelNumber == 0) && Global.CurrentLevelNumber != 31;

            if (isValidCutsceneLevel)
            {
                if (Game1.SoundSystem.MusicPlaying != "intro2")
                    Game1.SoundSystem.PlayMusic("intro2");
                SetUpScene(Global.CurrentLevelNumber);
            }
            else
            {
                throw new NotImplementedException("METODO DEBUG");
            }
        }

        private void SetUpScene(int currentLevel)
        {
            this.currentLevel = currentLevel;

            // Each scene starts where the previous one ended: level 4 starts at (420, 570), the
            // target of levels 0 and 1, so the cutscenes form one continuous path.
            if (currentLevel == 0 || currentLevel == 1)
            {
                playerPos = new Vector2(-100, 570);
                targets.Add(new Vector2(420, 570));
            }
            if (currentLevel == 4)
            {
                playerPos = new Vector2(420, 570);
                targets.Add(new Vector2(572, 570));
            }
            if (currentLevel == 7)
            {
                playerPos = new Vector2(572, 570);
                targets.Add(new Vector2(720, 570));
            }
            if (currentLevel == 10)
            {
                playerPos = new Vector2(720, 570);
                targets.Add(new Vector2(800, 570));
                targets.Add(new Vector2(1000, 378));
                targets.Add(new Vector2(880, 378));
            }
            if (currentLevel == 13)
            {
                playerPos = new Vector2(880, 378);
                targets.Add(new Vector2(755, 378));
            }
            if (currentLevel == 16)
            {
                playerPos = new Vector2(755, 378);
                targets.Add(new Vector2(601, 378));
            }
            if (currentLevel == 19)
            {
                playerPos = new Vector2(601, 378);
                targets.Add(new Vector2(509, 378));
                targets.Add(new Vector2(276, 207));
                targets.Add(new Vector2(488, 207));
            }
            if (currentLevel == 22)
            {
                playerPos = new Vector2(488, 207);
                targets.Add(new Vector2(701, 207));
            }
            if (currentLevel == 25)
            {
                playerPos = new Vector2(701, 207);
                targets.Add(new Vector2(925, 207));
            }

            // Level 28 walks back from the last point through the earlier turning points to the
            // off-screen start at X -100.
            if (currentLevel == 28)
            {
                SetUpWalkBackScene(0);
            }
        }

        private void SetUpWalkBackScene(int currentLevel)
        {
            playerPos = new Vector2(925, 207);
            targets.Add(new Vector2(276, 207));
            targets.Add(new Vector2(509, 378));
            targets.Add(new Vector2(1000, 378));
            targets.Add(new Vector2(800, 570));
            targets.Add(new Vector2(-100, 570));
        }

        public bool Finished { get; set; }
    }
}
