/*
 * Menu screen that lets players start the campaign from any world unlocked so far. The constructor
 * lays out one icon per unlocked world (counted by Global.SkipWorld) in a three-column grid,
 * followed by a back icon. Choosing a world starts the campaign at that world's first level, and
 * back or the BACK action returns to the lobby.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Parkza.Engine;
using Parkza.Model;

namespace Parkza
{
    class WorldSkipState : IState
    {
        private InputManager inputManager;
        private Texture2D worldSkipTexture;
        public Meny meny { get; set; }
        private Texture2D background;

        public WorldSkipState()
        {
            inputManager = new InputManager();
            var c = Global.Content;
            this.worldSkipTexture = c.GetTexture("worldskip");
            this.background = c.GetTexture("space");
            meny = new Meny(3, 3, true);
            inputManager.RegisterAction(InputManager.BACK, Keys.Back, new[] { Buttons.B });
            meny.RegisterInputManager(inputManager);
            // Icon i sits at column i%3 and row i/3, 180 by 125 pixels apart. With SkipWorld 4,
            // world 4 is at (400,225) and the back icon follows at (580,225).
            var counter = 0;
            for (; counter < Global.SkipWorld; counter++)
            {
                var x = counter % 3;
                var y = counter / 3;
                var rect = new Rectangle(400 + 180 * x, 100 + 125 * y, 96, 96);
                // Declared inside the loop so each lambda keeps its own world number.
                var level = counter + 1;
                meny.Items.Add(new TextureMenyItem
                                   {
                                       Rectangle = rect,
                                       Texture = c.GetTexture("worlds//" + level),
                                       OnSelectedBy = (player) => SelectWorld(level, player)
                                   });
            }
            var x2 = counter % 3;
            var y2 = counter / 3;
            var rect2 = new Rectangle(400 + 180 * x2, 100 + 125 * y2, 96, 96);

            meny.Items.Add(new TextureMenyItem
            {
                Rectangle = rect2,
                Texture = c.GetTexture("worlds//back"),
                OnSelected = () => Global.StateChangeHandler.GoToLobby()
            });

            // Highlights the first icon so a selection is visible from the start.
            meny.SelectedIndex = 0;
            meny.SelectedItem.Selected = true;
            
        }

        private void SelectWorld(int p, PlayerIndex starter)
        {
            p--; // Halvvägs hacka
            // World w starts at level (w-1)*3+1: world 1 at level 1, world 3 at level 7.
            Global.StateChangeHandler.StartSinglePlayerCampaign((p * 3) + 1, starter);
        }

        public void HandleInput(KeyboardState ks, MouseState m){
            inputManager.Update(ks, m);
            // BACK is checked before the menu so it leaves at once without also passing through
            // the menu.
            if (inputManager.Poll(InputManager.BACK, Global.GetInGamePlayerIndexes()))
            {
                Global.StateChangeHandler.GoToLobby();
                return;
            }
            meny.HandleInput(inputManager, Global.GetInGamePlayerIndexes());
        }

        public void Update()
        {
        }

        public void Render(SpriteBatch sb)
        {
                Utility.Draw(sb, this.background, Point.Zero);
                Utility.Draw(sb, this.worldSkipTexture, new Point(0, 0));
                meny.Draw(sb);
        }

        public void Init()
        {
            
        }
    }
}
