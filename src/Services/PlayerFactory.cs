/*
 * Creates players for pads and keeps the names and IDs of the players in Global.Players
 * consistent. The lobby calls CreatePlayerAndAddToGlobalPlayers when a pad joins. SetPlayerIDS
 * numbers the in-game players with the starting pad as 0, and UpdatePlayerNames relabels everyone
 * from signed-in gamertags.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Parkza.Model;

namespace Parkza.Services
{
    internal class PlayerFactory
    {
        private ContentSystem content;

        public PlayerFactory(ContentSystem content)
        {
            this.content = content;
        }

        public Player CreatePlayerAndAddToGlobalPlayers(PlayerIndex playerIndex)
        {
            // A pad that is already registered is not added twice; its player is marked as in game
            // and returned.
            if (Global.Players.Any(p => p.PlayerIndex == playerIndex))
            {
                Player player = Global.Players.FirstOrDefault(p => p.PlayerIndex == playerIndex);
                player.InGame = true;
                return player;
            }

            // The new ID is the list count before adding, so the third player gets ID 2. The
            // default name uses the pad's enum value, so PlayerIndex.One gives "Player 0".
            Player newPlayer = new Player
            {
                texture = content.GetTexture("spriteshoot"),
                PlayerIndex = playerIndex,
                PlayerID = Global.Players.Count,
                Name = "Player " + (int)playerIndex
            };

            if (Gamer.SignedInGamers.Cast<SignedInGamer>().Any(x => x.PlayerIndex == playerIndex))
            {
                newPlayer.Name = Gamer.SignedInGamers[playerIndex].Gamertag;
            }

            Global.Players.Add(newPlayer);
            return newPlayer;
        }

        internal void SetPlayerIDS(PlayerIndex starter)
        {
            // The starter always gets ID 0 and is forced into the game. The other in-game players
            // get 1, 2 and so on in list order.
            int playerCounter = 1;
            foreach (Player p in Global.Players.Where(p => p.InGame || p.PlayerIndex == starter))
            {
                if (p.PlayerIndex == starter)
                {
                    p.PlayerID = 0;
                    p.InGame = true; //Admin must be ingame!
                }
                else
                {
                    p.PlayerID = playerCounter;
                    playerCounter++;
                }
            }
        }

        internal void UpdatePlayerNames()
        {
            foreach (var player in Global.Players)
            {
                if (Gamer.SignedInGamers.Cast<SignedInGamer>().Any(x => x.PlayerIndex == player.PlayerIndex))
                {
                    player.Name = Gamer.SignedInGamers[player.PlayerIndex].Gamertag;
                }
                else
                {
                    // Players without a signed-in gamer are named from their PlayerID, unlike the
                    // PlayerIndex-based name given at creation.
                    player.Name = string.Format("{0} {1}", "Player", player.PlayerID);
                }
            }
        }
    }
}
