/*
 * Draws each player's lives in one of four screen corners and, outside death match, one join
 * prompt for the lowest free player slot. Render goes through every PlayerIndex and either draws
 * the alive player found at that index or considers the prompt. The drawnOne flag limits the
 * prompt to one per frame.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Parkza.Engine;
using Parkza.Model;
using Utility = Parkza.Utility;
namespace Parkza.View
{
    using System.Linq;

    internal class LifeHud : HUD
    {
        private readonly int[] playerIds = new int[] { 0, 1, 2, 3 };

        private NumberRenderer numberRenderer = new NumberRenderer(null);
        private Texture2D texture;
        private RenderSystem renderSystem;
        private PlayState playstate;
        private Texture2D toJoinTexture;
        private bool drawnOne = false;

        public LifeHud(PlayState playstate)
        {
            this.playstate = playstate;
            texture = new ContentRepository().GetContentManager().GetTexture("spriteidle");
            renderSystem = RenderSystem.GetRenderSystem(null);
            toJoinTexture = Global.Content.GetTexture("buttons\\tojoin");
        }


        public override void Render(SpriteBatch sb, Level level)
        {
            renderSystem.SpriteBatch = sb;
            // Reset on every call so that the first empty index in this pass can draw the prompt.
            drawnOne = false;
            Utility.ForEach(Utility.AllPlayerIndex, p => Render(sb, p));
        }

        private void Render(SpriteBatch sb, PlayerIndex playerIndex)
        {
            Player player = Global.Players.FirstOrDefault(p => p.AliveAndInGame && p.PlayerIndex == playerIndex);
            if (player != null)
                Render(sb, player, (PositionEnum) player.PlayerID);
            else
            {
                if (!playstate.DeathMatchState && !drawnOne)
                {
                    drawnOne = true;
                    // Picks the smallest id from 0 to 3 that has no currently playing player, and
                    // First throws if all four are taken; that id also picks the corner.
                    int notCurrentlyInGameId = playerIds.First(p => !Global.Players.Any(z => z.PlayerID == p && z.CurrentlyPlaying));
                    Vector2 position = GetPosition((PositionEnum) (short) notCurrentlyInGameId);
                    numberRenderer.Render(sb, (notCurrentlyInGameId + 1).ToString(),
                        position.ToPoint(), 32, 32, Color.White*0.5f);
                    renderSystem.Draw(toJoinTexture, position.ToPoint().Offset(32,0));
                }
            }
        }

        private void Render(SpriteBatch sb, Player player, PositionEnum pos)
        {
            Vector2 position = GetPosition(pos);

            // The label comes from PlayerIndex, while the corner comes from PlayerID.
            numberRenderer.Render(sb, ((int)player.PlayerIndex + 1).ToString(), position.ToPoint(),
                32,32, Color.White * 0.5f);
            // One sprite per life, each 32 pixels further right after the number, so three lives
            // put sprites at x+32, x+64 and x+96.
            for (int i = 0; i < player.Life; i++)
            {
                renderSystem.Draw(texture, position.Offset((i + 1)*32, 0).ToRectangle(32, 32), Color.White*0.5f);
            }
        }

        /// <summary>
        /// Maps a corner to its pixel origin; BottomRight and any unlisted value fall through to
        /// (900, 70).
        /// </summary>
        private static Vector2 GetPosition(PositionEnum pos)
        {
            if (pos == PositionEnum.TopLeft)
            {
                return new Vector2(20, 15);
            }
            if (pos == PositionEnum.TopRight)
            {
                return new Vector2(900, 15);
            }
            if (pos == PositionEnum.BottomLeft)
            {
                return new Vector2(20, 70);
            }

            return new Vector2(900, 70);
        }
    }
}
