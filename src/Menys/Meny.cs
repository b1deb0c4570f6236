/*
 * A list of selectable items with one highlighted index, moved by polled input actions for each
 * player. Moves wrap around at both ends, and each one plays a sound and clears every item's
 * Selected flag before setting the new one. Optional skip moves jump by a fixed step. Selecting
 * runs the current item's callbacks. RegisterInputManager must run before HandleInput so the
 * actions it polls are bound.
 */
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;
using Parkza.Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Parkza
{
    class Meny
    {

        public int SelectedIndex { get; set; }
        private int leftStep;
        private int rightStep;
        private bool flipControl;
        /// <summary>
        /// Setting an item that is not in Items makes IndexOf return -1, so SelectedIndex becomes
        /// -1 and the getter then fails.
        /// </summary>
        public IMenyItem SelectedItem
        {
            get { return Items[SelectedIndex]; }
            set { SelectedIndex = Items.IndexOf(value);
            Items.ForEach(p => p.Selected = false);
            value.Selected = true;
            }
        }

        public List<IMenyItem> Items = new List<IMenyItem>();

        public Meny(int rightStep = 0, int leftStep = 0, bool flipControl = false)
        {
            this.rightStep = rightStep;
            this.leftStep = leftStep;
            this.flipControl = flipControl;
        }

        public void RegisterInputManager(Parkza.Engine.InputManager inputManager)
        {
            // With flipControl the axes swap: left and right step one item, while up and down do
            // the skip moves, with Down mapped to the forward skip.
            if (!this.flipControl)
            {
                inputManager.RegisterAction(InputManager.MENY_NEXT, new Keys[] { Keys.Down }, new Buttons[] { Buttons.DPadDown, Buttons.LeftThumbstickDown });
                inputManager.RegisterAction(InputManager.MENY_PREVIOUS, new Keys[] { Keys.Up }, new Buttons[] { Buttons.DPadUp, Buttons.LeftThumbstickUp });
                inputManager.RegisterAction(InputManager.MENY_SELECT, new Keys[] { Keys.Space }, new Buttons[] { Buttons.A });
                inputManager.RegisterAction(InputManager.MENY_SKIP_UP, new Keys[] { Keys.Right }, new Buttons[] { Buttons.DPadRight, Buttons.LeftThumbstickRight });
                inputManager.RegisterAction(InputManager.MENY_SKIP_DOWN, new Keys[] { Keys.Left }, new Buttons[] { Buttons.DPadLeft, Buttons.LeftThumbstickLeft });
            }
            else
            {
                inputManager.RegisterAction(InputManager.MENY_SKIP_UP, new Keys[] { Keys.Down }, new Buttons[] { Buttons.DPadDown, Buttons.LeftThumbstickDown });
                inputManager.RegisterAction(InputManager.MENY_SKIP_DOWN, new Keys[] { Keys.Up }, new Buttons[] { Buttons.DPadUp, Buttons.LeftThumbstickUp });
                inputManager.RegisterAction(InputManager.MENY_SELECT, new Keys[] { Keys.Space }, new Buttons[] { Buttons.A });
                inputManager.RegisterAction(InputManager.MENY_NEXT, new Keys[] { Keys.Right }, new Buttons[] { Buttons.DPadRight, Buttons.LeftThumbstickRight });
                inputManager.RegisterAction(InputManager.MENY_PREVIOUS, new Keys[] { Keys.Left }, new Buttons[] { Buttons.DPadLeft, Buttons.LeftThumbstickLeft });
            }
        }

        /// <summary>
        /// Runs the plain callback before the one that receives the player index; either may be
        /// unset.
        /// </summary>
        public void ExecuteSelect(PlayerIndex pi)
        {
                if (this.Items[this.SelectedIndex].OnSelected != null)
                    this.Items[this.SelectedIndex].OnSelected();
                if (this.Items[this.SelectedIndex].OnSelectedBy != null)
                    this.Items[this.SelectedIndex].OnSelectedBy(pi);
        }

        /// <summary>
        /// Wraps from the last item back to the first. Items must hold at least one item, since it
        /// is indexed right after.
        /// </summary>
        public void SelectNext()
        {
            this.Items.ForEach(p => p.Selected = false);
            this.SelectedIndex++;
            if (this.SelectedIndex >= this.Items.Count)
                this.SelectedIndex = 0;
                        PlaySelectSound();
            this.Items[this.SelectedIndex].Selected = true;
        }



        public void SelectPrevious()
        {
            this.Items.ForEach(p => p.Selected = false);
            this.SelectedIndex--;
            if (this.SelectedIndex < 0)
                this.SelectedIndex = this.Items.Count - 1;
                        PlaySelectSound();
            this.Items[this.SelectedIndex].Selected = true;
        }

        internal void Draw(Microsoft.Xna.Framework.Graphics.SpriteBatch sb)
        {
            foreach (var item in this.Items)
            {
                item.Render(sb);
            }
        }

        /// <summary>
        /// Each listed player is polled in turn, so two players pressing in the same frame both
        /// move the selection.
        /// </summary>
        internal void HandleInput(Parkza.Engine.InputManager inputManager, IList<PlayerIndex> playerIndexes)
        {
            Utility.ForEach(playerIndexes, p => this.HandleInput(inputManager, p));
        }

        /// <summary>
        /// The checks are independent, so several actions in one frame all apply in this order.
        /// </summary>
        internal void HandleInput(Engine.InputManager inputManager,  PlayerIndex pi)
        {
            if (inputManager.Poll(InputManager.MENY_NEXT, pi))
            {
                this.SelectNext();
            }
            if (inputManager.Poll(InputManager.MENY_PREVIOUS, pi))
            {
                this.SelectPrevious();
            }
            if (inputManager.Poll(InputManager.MENY_SELECT, pi))
            {
                ExecuteSelect(pi);
            }
            if (inputManager.Poll(InputManager.MENY_SKIP_UP, pi))
            {
                this.SelectNextSkip();
            }
            if (inputManager.Poll(InputManager.MENY_SKIP_DOWN, pi))
            {
                this.SelectPreviousSkip();
            }
        }

        /// <summary>
        /// A rightStep of 0 turns this move off. Overflow goes to the first item rather than
        /// wrapping by remainder: with 10 items, index 7 and step 5 give 12, which becomes 0.
        /// </summary>
        private void SelectNextSkip()
        {
            if (this.rightStep > 0)
            {
                this.Items.ForEach(p => p.Selected = false);
                PlaySelectSound();
                this.SelectedIndex += rightStep;
                if (this.SelectedIndex >= this.Items.Count)
                    this.SelectedIndex = 0;
                this.Items[this.SelectedIndex].Selected = true;
            }
                      
        }

        private void PlaySelectSound()
        {
            Game1.SoundSystem.PlaySound ("sounds\\select", 0.5f);
        }

        /// <summary>
        /// A leftStep of 0 turns this move off. Underflow goes to the last item: with index 2 and
        /// step 5, -3 becomes Count - 1.
        /// </summary>
        private void SelectPreviousSkip()
        {
               
            if (this.leftStep > 0)
            {
                this.Items.ForEach(p => p.Selected = false);
                PlaySelectSound();
                this.SelectedIndex -= leftStep;
                if (this.SelectedIndex < 0)
                    this.SelectedIndex = this.Items.Count - 1;
                this.Items[this.SelectedIndex].Selected = true; 
            }
        }
    }
}
