/*
 * Implements an LSPD First Response callout in which a random animal is spawned on a street away
 * from the player and the player must steer it off the road. OnBeforeCalloutDisplayed picks the
 * spawn point, and OnCalloutAccepted creates the animal and a routed yellow blip. Process then
 * polls every tick, moving the state from EnRoute to OnScene to Investigating once the player is
 * close. End releases the animal and removes the blip.
 */
using System;
using System.Drawing;
using LSPD_First_Response.Mod.API;
using LSPD_First_Response.Mod.Callouts;
using Rage;

namespace SelraNo.Callouts;

[CalloutInfo("AnimalInRoadWay", CalloutProbability.High)]
public class AnimalInRoadWay : Callout
{
    private static readonly Random _random = new Random();

    private EAnimalInRoadWayState state;
    private Ped Animal_01;

    private Vector3 SpawnPoint;
    private Blip Animal_01_Blip;

    public static string GetUsableAnimal()
    {
        string[] animalPool =
        {
            "a_c_boar",
            "a_c_coyote",
            "a_c_deer",
            "a_c_mtlion",
            "a_c_pig",
            "a_c_cow"
        };

        // Next's upper bound is exclusive, so indices 0 to 5 reach all six models.
        int randomIndex = _random.Next(0, animalPool.Length);
        var personPool = animalPool[randomIndex];

        return personPool;
    }

    public override bool OnBeforeCalloutDisplayed()
    {
        // Around picks a point 400 to 900 units from the player, which is then moved to the
        // nearest street position.
        SpawnPoint =
            World.GetNextPositionOnStreet(Game.LocalPlayer.Character.Position.Around(400.0f, 900.0f));

        ShowCalloutAreaBlipBeforeAccepting(SpawnPoint, 30f);
        // The callout is not offered while the player is within 150 units of the spawn point.
        AddMinimumDistanceCheck(150f, SpawnPoint);

        CalloutMessage = "Animal In Roadway";
        CalloutPosition = SpawnPoint;

        Functions.PlayScannerAudioUsingPosition(
            "INSERT_04 ATTENTION_ALL_UNITS WE_HAVE_GOT POSSIBLE_DISTURBANCE IN_OR_ON_POSITION OUTRO_03",
            SpawnPoint);
        return base.OnBeforeCalloutDisplayed();
    }

    public override bool OnCalloutAccepted()
    {
        Game.DisplayNotification(
            "WEB_LOSSANTOSPOLICEDEPT",
            "WEB_LOSSANTOSPOLICEDEPT",
            "Dispatch",
            "~y~Animal In Roadway~w~", "Respond to the scene and guide the animal off the roadway.");

        state = EAnimalInRoadWayState.EnRoute;

        Animal_01 = new Ped(GetUsableAnimal(), SpawnPoint, 0f);
        // If the model fails to spawn, returning false refuses acceptance before any blip is
        // attached.
        if (!Animal_01.Exists()) return false;
        Animal_01_Blip = Animal_01.AttachBlip();
        Animal_01_Blip.Color = Color.Yellow;
        Animal_01_Blip.IsRouteEnabled = true;


        return base.OnCalloutAccepted();
    }

    public override void Process()
    {
        base.Process();

        // Requiring EnRoute makes the 20-unit trigger fire only once, because the state leaves
        // EnRoute straight after.
        if (state == EAnimalInRoadWayState.EnRoute)
            if (Game.LocalPlayer.Character.DistanceTo(Animal_01) < 20f)
            {
                state = EAnimalInRoadWayState.OnScene;
                StartSuspiciousPersonTask_01();
            }


        // This key is checked every tick in every state, so the player can end the callout at any
        // time.
        if (Game.IsKeyDown(Settings.EndCall)) End();
    }

    public override void End()
    {
        base.End();
        // Dismiss releases the animal to the game rather than deleting it.
        if (Animal_01.Exists()) Animal_01.Dismiss();
        if (Animal_01_Blip.Exists()) Animal_01_Blip.Delete();
        Game.DisplayHelp("Callout ended.");
    }

    public void StartSuspiciousPersonTask_01()
    {
        // Running on its own fiber means the 8-second Sleep pauses only this help sequence, not
        // Process.
        GameFiber.StartNew(delegate
        {
            state = EAnimalInRoadWayState.Investigating;

            Animal_01.Tasks.ReactAndFlee(Game.LocalPlayer.Character);
            Game.DisplayHelp(
                "Use your vehicle to assist the ~y~animal ~w~into getting off of the roadway. Use your ~b~sirens ~w~and ~b~airhorn ~w~to guide the animal away.");
            GameFiber.Sleep(8000);
            Game.DisplayHelp("Click END to end the callout when the animal is at a safe location and off the roadway.");
        });
    }
}
