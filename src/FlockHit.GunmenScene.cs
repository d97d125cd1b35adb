/*
 * Stages a callout in which armed peds hostile to the player are spawned around a street position
 * found near a point 200 units from the player. Before the offer is shown it picks that position,
 * may spawn a parked van and shows the area blip; on acceptance GetDispatched notifies the player
 * and spawns either one or two pistol-armed peds or three named peds with submachine guns,
 * depending on a menu flag. Process ends the callout when Y is pressed, and End releases the peds
 * and deletes the vans. The spawned entities sit in fields that GetDispatched fills and End reads.
 */
using System;
using System.Windows.Forms;
using LSPD_First_Response.Mod.API;
using LSPD_First_Response.Mod.Callouts;
using Rage;
using Rage.Native;
using Rage.Attributes;
using Rage.Forms;
using Rage.Forms.Controls;

namespace SelraNo.Callouts
{
    [CalloutInfo("FlockHit", CalloutProbability.VeryLow)]
    public partial class FlockHit : Callout
    {
        public override bool OnBeforeCalloutDisplayed()
        {
            SpawnPoint = World.GetNextPositionOnStreet(Game.LocalPlayer.Character.Position.Around(200));
            // Next(0, 2) returns 0 or 1, so at most one van is spawned and only index 0 of the
            // position and heading tables is ever read.
            int Arandom = new Random().Next(0, 2);
            AmbientVehicle = new Vehicle[Arandom];
            for (int i = 0; i < Arandom; i++)
            {
                Vector3[] Ambients = {
                new Vector3(199.5585f, -1146.409f, 29.05951f),
                new Vector3(203.7754f, -1136.806f, 29.11156f)
            };
                float[] Headings = {
                -35.61059f,
                -39.01918f
            };
                // The van is placed at fixed world coordinates, not relative to SpawnPoint, so it
                // appears at the same spot whichever SpawnPoint was chosen.
                AmbientVehicle[i] = new Vehicle("BISON", Ambients[i], Headings[i]);
            }
            ShowCalloutAreaBlipBeforeAccepting(SpawnPoint, 30f);
            // Keeps the callout from being offered while the player is already within 30 units of
            // SpawnPoint.
            AddMinimumDistanceCheck(30f, SpawnPoint);
            CalloutMessage = ("Flock Car Hit");
            CalloutAdvisory = ("3 grey vagos, flires shot");
            CalloutPosition = (SpawnPoint);
            Functions.PlayScannerAudioUsingPosition("INSERT_02 DISTURBANCEINTERVENTION IN_OR_ON_POSITION WE_HAVE_01 UNITS_RESPOND_CODE_03 CODE_04", SpawnPoint);
            return base.OnBeforeCalloutDisplayed();
        }
        public override bool OnCalloutAccepted()
        {
            // All hostile peds are created here, after acceptance, rather than before the offer is
            // displayed.
            GetDispatched();

            return base.OnCalloutAccepted();
        }
        public override void Process()
        {
            base.Process();

            if (Game.IsKeyDown(System.Windows.Forms.Keys.Y))
            {
                End();
            }
        }
        public override void End()
        {
            // The base class is ended first; the entity cleanup below runs after it.
            base.End();
            // AmbientPed is assigned only in the menu-flag branch of GetDispatched, so it can be
            // null here when the three named peds were used instead.
            if (AmbientPed != null && AmbientPed.Length > 0)
            {
                foreach (var item in AmbientPed)
                {
                    // Rage entities convert to true only while still valid, so peds that no longer
                    // exist are skipped; Dismiss hands living peds back to the game instead of
                    // deleting them, unlike the vans below.
                    if (item) item.Dismiss();
                }
            }
            if (AmbientVehicle != null && AmbientVehicle.Length > 0)
            {
                foreach (var item in AmbientVehicle)
                {
                    if (item) EntityExtensions.Delete(item);
                }
            }
            // Mike, Chong and William are set only in the other branch of GetDispatched, so each
            // is checked for existence before being dismissed.
            if (EntityExtensions.Exists(Mike)) Mike.Dismiss();
            if (EntityExtensions.Exists(Chong)) Chong.Dismiss();
            if (EntityExtensions.Exists(William)) William.Dismiss();
            Game.DisplayHelp("Callout ended.");
        }
        private void GetDispatched()
        {
            Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Flock Car Hit~w~", "3 grey vagos. flirs shot. Please respond code 3.");
            Functions.PlayScannerAudioUsingPosition("ATTENTION_ALL_UNITS WE_HAVE CRIME_ASSAULT_WITH_A_DEADLY_WEAPON IN_OR_ON_POSITION", SpawnPoint);

            if (SelraNo.RolePlayer.RPMenu.IsObronixFullEnabled)
            {
                // VARIABLES
                SS = new RelationshipGroup("SANTOSSNIPER");
                // No ped is placed in FP here; it serves only as a group that SS is set to hate.
                FP = new RelationshipGroup("FIBPREY");

                // SPAWN
                var dist = World.GetSafeCoordinatesForPed(SpawnPoint.Around2D(100f));

                string[] PedTypes = { "DRV", "AKEDirtBag", "LostMC01GMY" };
                int Pedroll = new Random().Next(0, 3);
                // Next(1, 3) yields 1 or 2, so this branch spawns one or two peds.
                int NumberOfPeds = new Random().Next(1, 3);

                AmbientPed = new Ped[NumberOfPeds];

                for (int i = 0; i < NumberOfPeds; i++)
                {

                    var posi = World.GetNextPositionOnStreet(SpawnPoint.Around(69));
                    // No model is given, so each ped gets whatever model the game picks for this
                    // constructor.
                    AmbientPed[i] = new Ped(posi);
                    AmbientPed[i].IsPersistent = true;
                    // Blocking permanent events keeps the ped from reacting to ambient events so
                    // its fight task is not replaced.
                    AmbientPed[i].BlockPermanentEvents = true;
                    AmbientPed[i].Tasks.FightAgainstClosestHatedTarget(75f);
                    AmbientPed[i].Inventory.GiveNewWeapon("WEAPON_PISTOL", 69420, true);
                    AmbientPed[i].RelationshipGroup = SS;
                    // These relationship calls run on every iteration; repeating them sets the
                    // same values, so two peds give the same result as one.
                    SS.SetRelationshipWith(FP, Relationship.Hate);
                    SS.SetRelationshipWith(RelationshipGroup.Player, Relationship.Hate);
                }
            }
            else
            {
                // This branch always spawns exactly three peds, each created within 25 units of
                // SpawnPoint and then moved onto a nearby street point.
                SS = new RelationshipGroup("SANTOSSNIPER");
                SS.SetRelationshipWith(RelationshipGroup.Player, Relationship.Hate);
                Chong = new Ped(SpawnPoint.Around(25));
                Chong.BlockPermanentEvents = true;
                Chong.IsPersistent = true;
                Chong.Inventory.GiveNewWeapon("WEAPON_MICROSMG", 26969, true);
                // The spawn spot above is replaced by a street point near SpawnPoint.
                Chong.Position = World.GetNextPositionOnStreet(SpawnPoint.Around(25));
                // Joining SS, which hates the player group, is what makes the player a hated
                // target for the fight task below.
                Chong.RelationshipGroup = SS;
                Chong.Tasks.FightAgainstClosestHatedTarget(75f);

                Mike = new Ped(SpawnPoint.Around(25));
                Mike.BlockPermanentEvents = true;
                Mike.IsPersistent = true;
                Mike.Inventory.GiveNewWeapon("WEAPON_MICROSMG", 26969, true);
                Mike.Position = World.GetNextPositionOnStreet(SpawnPoint.Around(25));
                Mike.RelationshipGroup = SS;
                Mike.Tasks.FightAgainstClosestHatedTarget(75f);

                William = new Ped(SpawnPoint.Around(25));
                William.BlockPermanentEvents = true;
                William.IsPersistent = true;
                William.Inventory.GiveNewWeapon("WEAPON_MICROSMG", 26969, true);
                William.Position = World.GetNextPositionOnStreet(SpawnPoint.Around(25));
                William.RelationshipGroup = SS;
                William.Tasks.FightAgainstClosestHatedTarget(75f);
            }
        }
    }
}
