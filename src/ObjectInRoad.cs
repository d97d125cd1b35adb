using System;
using Rage;
using Rage.Native;
using System.Drawing;
using System.Windows.Forms;
using LSPD_First_Response.Mod.API;
using LSPD_First_Response.Mod.Callouts;

namespace SelraNo.Callouts
{
    [CalloutInfo("ObjectInRoad", CalloutProbability.VeryLow)]

    public class ObjectInRoad : Callout
    {
        /// <summary>
        /// Random generator used to pick the object
        /// </summary>
        private static Random _random = new Random();

        /// <summary>
        /// Gets the usable object to spawn
        /// </summary>
        public static string GetUsableVObject()
        {
            // Add / remove objects to this array
            // https://wiki.gtanet.work/index.php?title=List_of_Objects
            var VObject = new[] { "prop_drop_crate_01", "prop_pallet_pile_01", "prop_box_wood01a", "prop_pallettruck_02" };

            // Random.Next excludes its upper bound, so the index runs from 0 to Length - 1 and
            // every entry in the array can be picked.
            var index = _random.Next(0, VObject.Length);
            string VObject_String = VObject[index];
            return VObject_String;
        }

        /// <summary>
        /// The state of the object in road event
        /// </summary>
        private EObjectInRoadwayState state;
        /// <summary>
        /// The object lying in the road
        /// </summary>
        private Rage.Object RoadObject;
        /// <summary>
        /// The object blip
        /// </summary>
        private Blip SuspectBlip;
        /// <summary>
        /// The spawnpoint for the callout
        /// </summary>
        private Vector3 SpawnPoint;

        private bool carryingItem = false;


        /// <summary>
        /// This is run when the callout first becomes available, and picks the spawn point
        /// </summary>
        public override bool OnBeforeCalloutDisplayed()
        {
            // Picks a point around 700 units from the player and snaps it to the nearest street,
            // so the object lands on a road rather than off it.
            SpawnPoint = World.GetNextPositionOnStreet(Game.LocalPlayer.Character.Position.Around(700f));


            ShowCalloutAreaBlipBeforeAccepting(SpawnPoint, 30f);
            // The callout is not offered if the player is already within 30 units of the spawn
            // point.
            this.AddMinimumDistanceCheck(30f, SpawnPoint);


                
                CalloutMessage = "Object In Road";
                CalloutPosition = SpawnPoint;

                Functions.PlayScannerAudioUsingPosition("INSERT_04 ATTENTION_ALL_UNITS WE_HAVE_GOT CRIME_DOMESTIC_DISTURBANCE_01 IN_OR_ON_POSITION OUTRO_03", SpawnPoint);

            return base.OnBeforeCalloutDisplayed();
        }

        /// <summary>
        /// This gets executed when the player accepts the callout to go to it.
        /// </summary>
        public override bool OnCalloutAccepted()
        {
            // Create the object
            RoadObject = new Rage.Object(GetUsableVObject(), SpawnPoint, 0f);

            // Create the blip
            SuspectBlip = RoadObject.AttachBlip();
            SuspectBlip.Color = System.Drawing.Color.Yellow;
            // Enable the route for the blip so we go there
            SuspectBlip.IsRouteEnabled = true;

            return base.OnCalloutAccepted();
        }

        public override void Process()
        {
            base.Process();

            // This moves from EnRoute to OnScene once only, the first frame the player comes
            // within 5 units, so the help text shows a single time.
            if (state == EObjectInRoadwayState.EnRoute && Game.LocalPlayer.Character.DistanceTo(RoadObject) <= 5f)
            {
                state = EObjectInRoadwayState.OnScene;
                Game.DisplayHelp($"Press ~y~{Settings.ActionKey.ToString()} ~w~to pickup the object and move it off the road.");
            }

            if (Game.IsKeyDown(Settings.EndCall))
                End();

            // Picking up or dropping needs the OnScene state and a distance of 2 units or less.
            // Each key press flips between carrying and not carrying.
            if (Game.IsKeyDown(Settings.ActionKey) && Game.LocalPlayer.Character.DistanceTo(RoadObject) <= 2f && state == EObjectInRoadwayState.OnScene)
            {
                if (carryingItem) // currently carrying, detach
                {
                    // Drop sequence: detach first, then ground the object and turn physics and
                    // collision back on, so it lands on the ground. Clearing tasks ends the
                    // looping carry animation.
                    carryingItem = false;
                    RoadObject.Detach();
                    NativeFunction.Natives.PLACE_OBJECT_ON_GROUND_PROPERLY(RoadObject);
                    NativeFunction.Natives.ACTIVATE_PHYSICS(RoadObject);
                    RoadObject.IsCollisionEnabled = true;
                    Game.LocalPlayer.Character.Tasks.ClearImmediately();
                    Game.DisplayHelp($"Press ~y~{Settings.ActionKey.ToString()} ~w~to pick up the object. Press ~y~{Settings.EndCall.ToString()} ~w~to end the callout.");
                }
                else // not carrying, attach
                {
                    Game.DisplayHelp($"Press ~y~{Settings.ActionKey.ToString()} ~w~to set the object on the ground. Press ~y~{Settings.EndCall.ToString()} ~w~to end the callout.");
                    carryingItem = true;
                    // The loop, upper-body-only and secondary-task flags keep the carry pose on
                    // the arms while the player can still walk.
                    Game.LocalPlayer.Character.Tasks.PlayAnimation("anim@heists@box_carry@", "idle", 2f, AnimationFlags.Loop | AnimationFlags.UpperBodyOnly | AnimationFlags.SecondaryTask);
                    // Rotation values are written as offsets below 360. For example, 240 - 360 =
                    // -120 and 358 - 360 = -2.
                    RoadObject.AttachTo(Game.LocalPlayer.Character, Game.LocalPlayer.Character.GetBoneIndex(PedBoneId.LeftForeArm), new Vector3(1.7f, -0.3f, 0.5f), new Rotator(240f - 360, -20f, 358f - 360));
                }
            }
        }

        /// <summary>
        /// This is run when either the callout ends through normal means or the player presses the end call key, 'cleaning up' the scene
        /// </summary>
        public override void End()
        {
            base.End();
            // If the player is holding the object when the callout ends, it is dropped first so
            // the carry animation does not outlive the callout.
            if (carryingItem)
            {
                carryingItem = false;
                RoadObject.Detach();
                NativeFunction.Natives.PLACE_OBJECT_ON_GROUND_PROPERLY(RoadObject);
                NativeFunction.Natives.ACTIVATE_PHYSICS(RoadObject);
                RoadObject.IsCollisionEnabled = true;
                Game.LocalPlayer.Character.Tasks.ClearImmediately();
            }

            // The Exists checks keep Delete from running on an entity or blip that the game has
            // already removed.
            if (RoadObject.Exists()) { RoadObject.Delete(); }
            if (SuspectBlip.Exists()) { SuspectBlip.Delete(); }

            Game.DisplayHelp("Callout ended.");
        }

    }


}
