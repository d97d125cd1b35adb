/*
 * Builds a gun-store robbery callout. Four hostile peds appear at a store location picked from the
 * region nearest the player. Once the player arrives, they either flee as a pursuit or arm up and
 * fight. OnBeforeCalloutDisplayed chooses the spawn point and OnCalloutAccepted spawns and marks
 * the peds. Process moves the state field from EnRoute to OnScene and starts StartFireAssist_01,
 * whose pursuit branch sets Fleeing. The peds and blips live in instance fields that End releases,
 * so End has to cope with fields that were never assigned.
 */
using System;
using System.Drawing;
using System.Media;
using System.Windows.Forms;
using LSPD_First_Response.Mod.API;
using LSPD_First_Response.Mod.Callouts;
using Rage;
using Rage.Native;
using RAGENativeUI;

#pragma warning disable CS0168

namespace SelraNo.Callouts
{
    /// <summary>
    /// Registers the class with LSPD First Response under this name, offered at medium probability.
    /// </summary>
    [CalloutInfo("GunStoreRobbery", CalloutProbability.Medium)]
    
    public class GunStoreRobbery : Callout
    {
        /// <summary>
        /// Phase of the callout: EnRoute on acceptance, OnScene when the player first gets within
        /// 30 units of Person_01, and Fleeing only when the fiber picks the pursuit outcome.
        /// </summary>
        private EGunStoreRobberyState state;

        /// <summary>
        /// Shared by GetRandomWeapon and GetRandomMeleeWeapon; being static, one sequence serves
        /// every instance of the callout.
        /// </summary>
        private static Random _random = new Random();
        /// <summary>
        /// Draw source for GetUsablePed.
        /// </summary>
        private static Random __random = new Random();
        private static Random randomLocation = new Random();
        private Ped Person_01;
        private Ped Person_02;
        private Ped Person_03;
        private Ped Person_04;
        private LHandle Pursuit;
        private Vector3 SpawnPoint;
        /// <summary>
        /// Heading taken from the chosen store entry; static, so it holds whatever the most recent
        /// pick by any instance stored.
        /// </summary>
        private static float pedHeading;
        private Vector3 location;
        private Blip tempBlip_01;
        private Blip tempBlip_02;
        private Blip tempBlip_03;
        private Blip tempBlip_04;
        
        /// <summary>
        /// Starts at float.MaxValue so the first region measured always beats it and becomes the
        /// initial choice.
        /// </summary>
        private float distancePicked = float.MaxValue;
        private int nearestRegion = 0;
        
        /// <summary>
        /// Store positions paired with headings, used when region 0 is the nearest; one entry is
        /// picked uniformly.
        /// </summary>
        private CustomItem[] possibleLocations_01 = new CustomItem[]
        {
            new CustomItem(new Vector3(843.111f, -1032.55f, 28.1949f), 293.816f),
            new CustomItem(new Vector3(823.774f, -2157.38f, 29.619f), 163.979f),
            new CustomItem(new Vector3(8.92195f, -1103.93f, 29.797f), 109.684f),
            new CustomItem(new Vector3(-663.477f, -935.852f, 21.8292f), 212.612f),
            new CustomItem(new Vector3(-1305.94f, -392.55f, 36.6958f), 151.334f),
            new CustomItem(new Vector3(251.628f, -48.3023f, 69.941f), 166.302f)
        };
        /// <summary>
        /// Same shape as the first table, used when region 1 is the nearest.
        /// </summary>
        private CustomItem[] possibleLocations_02 = new CustomItem[]
        {
            new CustomItem(new Vector3(-3171.58f , 1086.05f, 20.8387f), 358.914f),
            new CustomItem(new Vector3(-1118.48f, 2696.57f, 18.5542f), 318.961f),
            new CustomItem(new Vector3(2569f, 295.536f, 108.735f), 95.333f),
            new CustomItem(new Vector3(1693.57f, 3758.3f, 34.7054f), 37.0252f),
            new CustomItem(new Vector3(-331.05f, 6081.93f, 31.4548f), 37.5316f)
        };
        
        /// <summary>
        /// Returns one of nine ped model names with equal chance; Next's upper bound is exclusive,
        /// so the index runs 0 to 8.
        /// </summary>
        public static string GetUsablePed()
        {
            string[] Peds = new string[]
            {
                "s_f_y_baywatch_01", "s_m_y_baywatch_01", "a_f_m_beach_01",
                "a_f_y_beach_01", "a_m_m_beach_01", "a_m_m_beach_02", "a_m_y_beach_02", 
                "a_m_y_beach_03", "a_m_y_musclbeac_01"
            };
            var index = __random.Next(0, Peds.Length);
            var Ped = Peds[index];
            return Ped;
        }
        
        /// <summary>
        /// Returns one of thirteen weapon names; the fight branch calls this once per ped, so the
        /// four robbers can carry different weapons.
        /// </summary>
        public static string GetRandomWeapon()
        {
            string[] weapons = new string[]
            {
                "weapon_combatpistol", "weapon_pistol", "weapon_pistol50", "weapon_marksmanpistol",
                "weapon_doubleaction", "weapon_microsmg", "weapon_stungun", "weapon_pumpshotgun",
                "weapon_musket", "weapon_dbshotgun", "weapon_compactrifle", "weapon_tacticalrifle",
                "weapon_mg"
            };
            var index = _random.Next(0, weapons.Length);
            var weapon = weapons[index];
            return weapon;
        }
        
        /// <summary>
        /// Uniform pick over ten melee weapon names, drawing from the same _random as
        /// GetRandomWeapon.
        /// </summary>
        public static string GetRandomMeleeWeapon()
        {
            string[] weapons = new string[]
            {
                "weapon_dagger", "weapon_bat", "weapon_bottle",
                "weapon_crowbar", "weapon_hammer", "weapon_knife", "weapon_machete", 
                "weapon_switchblade", "weapon_nightstick", "weapon_stungun"
            };
            var index = _random.Next(0, weapons.Length);
            var weapon = weapons[index];
            return weapon;
        }
        
        /// <summary>
        /// Runs before the callout is offered: measures the player's distance to each region
        /// anchor, keeps the closest, then picks a store from that region's table.
        /// </summary>
        public override bool OnBeforeCalloutDisplayed()
        {
            Vector3 position = Game.LocalPlayer.Character.Position;

            var regions = new[]
            {
                Tuple.Create("South East Los Santos", new Vector3(-56.1201f, -542.968f, 40.1534f)), 
                Tuple.Create("North West San Andreas", new Vector3(226.254f, 2294.77f, 80.2983f))
            };

            // Strict less-than keeps the earlier region on a tie. Example: a player at the origin
            // is about 547 units from the first anchor and about 2307 from the second, so
            // nearestRegion stays 0 and a Los Santos store is used.
            for (int i = 0; i < regions.Length; i++)
            {
                float distance = Vector3.Distance(position, regions[i].Item2);

                if (distance < distancePicked)
                {
                    distancePicked = distance;
                    nearestRegion = i;
                }
            }
            
            string region = regions[nearestRegion].Item1;
            Vector3 pos = regions[nearestRegion].Item2;
            
            // nearestRegion can only be 0 or 1, since regions holds two entries, so one of these
            // branches always sets location.
            if (nearestRegion == 0)
            { 
                // Los Santos
                CustomItem value = possibleLocations_01[new Random().Next(possibleLocations_01.Length)];
                location = value.position;
                pedHeading = value.value;
            }
            else if (nearestRegion == 1)
            { 
                // Blaine County
                CustomItem value = possibleLocations_02[new Random().Next(possibleLocations_02.Length)];
                location = value.position;
                pedHeading = value.value;
            }

            SpawnPoint = location;
            // Shows a 45-unit area blip while the offer is pending, and the minimum distance check
            // rejects the callout if the player is within 150 units of the store.
            ShowCalloutAreaBlipBeforeAccepting(SpawnPoint, 45f);
            AddMinimumDistanceCheck(150f, SpawnPoint);
            CalloutMessage = "Gun Store Robbery";
            CalloutPosition = SpawnPoint;
            // The scanner audio is positioned at SpawnPoint, so dispatch reports the store's
            // location.
            Functions.PlayScannerAudioUsingPosition("INSERT_04 ATTENTION_ALL_UNITS WE_HAVE_GOT SILENT_ALARM_TRIGGERED_01 IN_OR_ON_POSITION OUTRO_03", SpawnPoint);
            return base.OnBeforeCalloutDisplayed();
        }
        
        /// <summary>
        /// Spawns the robbers once the player accepts; returning false from here makes acceptance
        /// fail.
        /// </summary>
        public override bool OnCalloutAccepted()
        {
            Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Gun Store Robbery~w~", "Reports of large organized group robbing gun store, respond ~r~code 3.~w~");
            // Each ped is made persistent so the game keeps it for the whole call, and
            // BlockPermanentEvents stops ambient reactions from overriding the tasks given later.
            Person_01 = new Ped(SpawnPoint);
            Person_01.IsPersistent = true;
            Person_01.BlockPermanentEvents = true;
            // The other three are placed 0.1 units in front of, left of and right of Person_01,
            // all facing heading 20, so the group spawns bunched at one spot.
            Person_02 = new Ped(Person_01.GetOffsetPositionFront(0.1f), 20f);
            Person_02.IsPersistent = true;
            Person_02.BlockPermanentEvents = true;
            Person_03 = new Ped(Person_01.GetOffsetPositionRight(-0.1f), 20f);
            Person_03.IsPersistent = true;
            Person_03.BlockPermanentEvents = true;
            Person_04 = new Ped(Person_01.GetOffsetPositionRight(0.1f), 20f);
            Person_04.IsPersistent = true;
            Person_04.BlockPermanentEvents = true;

            // Exist check
            if (!Person_01.Exists()) { return false; }
            if (!Person_02.Exists()) { return false; }
            if (!Person_03.Exists()) { return false; }
            if (!Person_04.Exists()) { return false; }

            // Reached only after all four existence checks pass, so EnRoute implies every robber
            // was spawned.
            state = EGunStoreRobberyState.EnRoute;
			
            // Only Person_01's blip draws a GPS route; the other three are plain red markers at
            // the same spot.
            tempBlip_01 = Person_01.AttachBlip();
            tempBlip_01.Color = Color.Red;
            tempBlip_01.IsRouteEnabled = true;
            
            tempBlip_02 = Person_02.AttachBlip();
            tempBlip_02.Color = Color.Red;
            tempBlip_02.IsRouteEnabled = false;
            
            tempBlip_03 = Person_03.AttachBlip();
            tempBlip_03.Color = Color.Red;
            tempBlip_03.IsRouteEnabled = false;
            
            tempBlip_04 = Person_04.AttachBlip();
            tempBlip_04.Color = Color.Red;
            tempBlip_04.IsRouteEnabled = false;

            // Placing all four in one group lets the two calls below make the whole group hate
            // both cops and the player.
            Person_01.RelationshipGroup = "Hostiles";
            Person_02.RelationshipGroup = "Hostiles";
            Person_03.RelationshipGroup = "Hostiles";
            Person_04.RelationshipGroup = "Hostiles";

            Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "COP", Relationship.Hate);
            Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "PLAYER", Relationship.Hate);
            
            return base.OnCalloutAccepted();
        }
		
        /// <summary>
        /// Runs every tick while the callout is active.
        /// </summary>
        public override void Process()
        {
            base.Process();
            // State moves to OnScene inside this branch, so StartFireAssist_01 is started at most
            // once.
            if (state == EGunStoreRobberyState.EnRoute && Game.LocalPlayer.Character.DistanceTo(Person_01) <= 30f)
            {
                state = EGunStoreRobberyState.OnScene;
                tempBlip_01.IsRouteEnabled = false;
                StartFireAssist_01();
            }
            // Only the pursuit outcome sets Fleeing; after the fight outcome the state stays
            // OnScene, and this check never fires.
            if (state == EGunStoreRobberyState.Fleeing && !Functions.IsPursuitStillRunning(Pursuit))
            {
                End();
            }
            // Settings.EndCall is the key that ends the callout manually.
            if (Game.IsKeyDown(Settings.EndCall)) { End(); }
        }
		
        /// <summary>
        /// Calls base.End first, then hands the peds back to the game with Dismiss rather than
        /// deleting them, and deletes the blips; each null and Exists guard skips entities that
        /// were never made or are already gone.
        /// </summary>
        public override void End()
        {
            base.End();
            if (Person_01 != null && Person_01.Exists()) { Person_01.Dismiss(); }
            if (Person_02 != null && Person_02.Exists()) { Person_02.Dismiss(); }
            if (Person_03 != null && Person_03.Exists()) { Person_03.Dismiss(); }
            if (Person_04 != null && Person_04.Exists()) { Person_04.Dismiss(); }
            if (tempBlip_01 != null && tempBlip_01.Exists()) { tempBlip_01.Delete(); }
            if (tempBlip_02 != null && tempBlip_02.Exists()) { tempBlip_02.Delete(); }
            if (tempBlip_03 != null && tempBlip_03.Exists()) { tempBlip_03.Delete(); }
            if (tempBlip_04 != null && tempBlip_04.Exists()) { tempBlip_04.Delete(); }
            Game.DisplayHelp("Callout ended.");
        }
        
        /// <summary>
        /// The chosen outcome runs on a new GameFiber, outside the Process tick that triggered it.
        /// </summary>
        public void StartFireAssist_01()
        {
            GameFiber.StartNew(delegate 
            {
                // Next(1, 3) yields 1 or 2, so each outcome has a one-in-two chance.
                int random = new Random().Next(1, 3);
                // Outcome 1: the blips are dropped, and state becomes Fleeing so Process can end
                // the call when the pursuit stops. All four peds then join one pursuit that is
                // active for the player.
                if (random == 1)
                {
                    if (tempBlip_01 != null && tempBlip_01.Exists()) { tempBlip_01.Delete(); }
                    if (tempBlip_02 != null && tempBlip_02.Exists()) { tempBlip_02.Delete(); }
                    if (tempBlip_03 != null && tempBlip_03.Exists()) { tempBlip_03.Delete(); }
                    if (tempBlip_04 != null && tempBlip_04.Exists()) { tempBlip_04.Delete(); }
                    state = EGunStoreRobberyState.Fleeing;
                    Pursuit = Functions.CreatePursuit();
                    Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                    Functions.AddPedToPursuit(Pursuit, Person_01);
                    Functions.AddPedToPursuit(Pursuit, Person_02);
                    Functions.AddPedToPursuit(Pursuit, Person_03);
                    Functions.AddPedToPursuit(Pursuit, Person_04);
                }
                else
                {
                    // Outcome 2: each ped gets its own random weapon with 500 rounds, equipped at
                    // once (true), and is tasked to fight the player; the state is left at
                    // OnScene.
                    Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                    Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_02.Tasks.FightAgainst(Game.LocalPlayer.Character);
                    Person_03.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_03.Tasks.FightAgainst(Game.LocalPlayer.Character);
                    Person_04.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_04.Tasks.FightAgainst(Game.LocalPlayer.Character);
                }
			});
        }
        
        /// <summary>
        /// Pairs a position with a float that both location tables use as a heading.
        /// </summary>
        public class CustomItem
        {
            public Vector3 position;
            public float value;

            public CustomItem(Vector3 pos, float val)
            {
                position = pos;
                value = val;
            }
        }
    }
}
