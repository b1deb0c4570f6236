/*
 * Script command that equips the first player with the weapon named by the first parameter. Names
 * are compared with case sensitivity, and an unknown name leaves the current weapon unchanged.
 * Universe and ScriptEngine are not used by Run.
 */
using System;
using System.Collections.Generic;
using Parkza.Model;

namespace Scripting.Functions
{
    public class GiveWeaponScript : IFunction
    {
        #region IFunction Members

        public List<string> Alias
        {
            get
            {
                List<string> list = new List<string>();
                list.Add("weap");
                list.Add("weapon");
                list.Add("give");
                return list;
            }
        }
        
        public object Run(List<object> p)
        {
            var t = p[0] as string;
            // A player must exist, because each matching branch indexes Players[0].
            if (t == "cannon")
                Global.Players[0].EquippedWeapon = Parkza.WeaponType.Cannon;
            if (t == "lazer")
                Global.Players[0].EquippedWeapon = Parkza.WeaponType.Lazer;
            if (t == "double")
                Global.Players[0].EquippedWeapon = Parkza.WeaponType.Double;
            if (t == "sticky")
                Global.Players[0].EquippedWeapon = Parkza.WeaponType.Sticky;
            if (t == "regular")
                Global.Players[0].EquippedWeapon = Parkza.WeaponType.Regular;
            // Claymore is the only choice that also sets a count, giving the player 3.
            if (t == "claymore")
            {
                Global.Players[0].EquippedWeapon = Parkza.WeaponType.Claymore;
                Global.Players[0].Claymores = 3;
            }
            return null;
        }

        #endregion        

        public Parkza.Universe Universe
        {
            get; set;
        }

        public ScriptEngine ScriptEngine
        {
            get; set;
        }
    }
}
