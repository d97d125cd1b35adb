/*
 * Shows a game notification with the suspect's face and, on the first call, rolls what offence the
 * driver of the reported vehicle is wanted for. GetPedHeadshot connects ShowSuspectHeadshot to
 * FlockHit's fullDesc and calloutType fields. A fullDesc of 0 asks for a roll, and the rolled
 * callback stores the result and sets fullDesc to 1, so later calls only show a warrant notice.
 * The work runs on its own GameFiber. It registers a headshot, waits, and reads the headshot's
 * texture name. It then either rolls an offence, adds search items to the ped and vehicle metadata
 * and, for some rolls, marks the persona wanted, or it shows a plain warrant notice.
 */
using System;
using LSPD_First_Response.Mod.API;
using LSPD_First_Response.Mod.Callouts;
using Rage;
using Rage.Native;
using System.Windows.Forms;
using static System.Net.Mime.MediaTypeNames;


namespace SelraNo.Callouts
{
    public partial class FlockHit : Callout
    {
        /// <summary>
        /// The lambdas read and write this instance's fields from the background fiber, so fullDesc
        /// and calloutType change some time after this call returns, not during it.
        /// </summary>
        public void GetPedHeadshot() => ShowSuspectHeadshot(Person_01, Vehicle_01, Person_01_Persona, Vehicle_01_Name, () => fullDesc == 0, rolled => { calloutType = rolled; fullDesc = 1; });

        /// <summary>
        /// The headshot notice and offence roll for a suspect driving a reported vehicle, shared by
        /// FlockHit and VehicleBOLO: firstCall tells whether the offence is still to be rolled, and
        /// rolled receives the calloutType it gives.
        /// </summary>
        internal static void ShowSuspectHeadshot(Ped Person_01, Vehicle Vehicle_01, LSPD_First_Response.Engine.Scripting.Entities.Persona Person_01_Persona, string Vehicle_01_Name, Func<bool> firstCall, Action<int> rolled)
        {
            // A new fiber is started so the eight-second Sleep below pauses only that fiber and
            // not the caller, and the method returns before anything is shown.
            GameFiber.StartNew(delegate
            {
                int handle = NativeFunction.Natives.RegisterPedheadshot<int>(Person_01);
                GameFiber.Sleep(8000);
                // Readiness is checked only once, after the wait. If the headshot is not ready by
                // then, nothing is shown and rolled is not called, so firstCall still returns true
                // on the next call.
                if (NativeFunction.Natives.IsPedheadshotReady<bool>(handle))
                {
                    // The texture dictionary name is passed as both the dictionary and the texture
                    // name in every DisplayNotification call below.
                    string text = NativeFunction.Natives.GetPedheadshotTxdString<string>(handle);

                    if (firstCall())
                    {
                        // This is the value handed to rolled: 1 for Home Invasion and Catalytic
                        // Converter Theft, 2 for Human Trafficking and Drug Smuggling, and 3 for
                        // Active Warrant, Shoplifting and Petty Theft.
                        int calloutType = 0;
                        Random descRandom = new Random();
                        // Next(1, 20) returns 1 to 19. Each of the cases 1 to 7 has a 1-in-19
                        // chance, and the other twelve values, 8 to 19, all go to Petty Theft in
                        // the final else.
                        int num = descRandom.Next(1, 20);
                        if (num == 1)
                        {
                            Game.DisplayNotification(text, text, Person_01_Persona.FullName, "~y~Home Invasion~w~", "Vehicle Description: ~y~" + Vehicle_01_Name + ". ~w~Approach with ~r~extreme ~w~caution.");

                            // Next(1, 6) returns 1 to 5. Only 1 to 3 add items, so a roll of 4 or
                            // 5 leaves the search metadata as it was.
                            int innocentNum2 = descRandom.Next(1, 6);
                            if (innocentNum2 == 1)
                            {
                                // Each += appends another colour-coded item to the text already
                                // held in the ped's or vehicle's search metadata.
                                Person_01.Metadata.searchPed += "~r~Illegal Firearm";
                            }
                            else if (innocentNum2 == 2)
                            {
                                Vehicle_01.Metadata.searchVehicle += "~w~Mask";
                                Vehicle_01.Metadata.searchVehicle += "~w~Rope";
                                Vehicle_01.Metadata.searchVehicle += "~w~Ductape";
                                Person_01.Metadata.searchPed += "~w~Condoms";
                            }
                            else if (innocentNum2 == 3)
                            {
                                Vehicle_01.Metadata.searchVehicle += "~w~Rope";
                                Vehicle_01.Metadata.searchVehicle += "~w~Ductape";
                                Vehicle_01.Metadata.searchVehicle += "~r~Dead body";
                            }
                            calloutType = 1;
                        }
                        else if (num == 2)
                        {
                            Game.DisplayNotification(text, text, Person_01_Persona.FullName, "~y~Catalytic Converter Theft~w~", "Vehicle Description: ~y~" + Vehicle_01_Name + ". ~w~Approach with ~r~extreme ~w~caution.");
                            // Of the four possible values, only 1 and 2 add items here; 3 and 4
                            // add nothing.
                            int innocentNum2 = descRandom.Next(1, 5);
                            if (innocentNum2 == 1)
                            {
                                Person_01.Metadata.searchPed += "~r~Fake police badge";
                                Vehicle_01.Metadata.searchVehicle += "~w~Mask";
                                Vehicle_01.Metadata.searchVehicle += "~w~Rope";
                            }
                            else if (innocentNum2 == 2)
                            {
                                Vehicle_01.Metadata.searchVehicle += "~r~Stolen Catalytic Converters";
                                Vehicle_01.Metadata.searchVehicle += "~w~Hand Saw";
                            }
                            calloutType = 1;
                        }
                        else if (num == 3)
                        {
                            Game.DisplayNotification(text, text, Person_01_Persona.FullName, "~y~Human Trafficking~w~", "Vehicle Description: ~y~" + Vehicle_01_Name + ". ~w~Approach with ~r~extreme ~w~caution.");

                            // Rolls 1 to 3 add successively fewer items, and a roll of 4 adds
                            // none.
                            int innocentNum2 = descRandom.Next(1, 5);
                            if (innocentNum2 == 1)
                            {
                                Person_01.Metadata.searchPed += "~r~pictures of dead bodies";
                                Person_01.Metadata.searchPed += "~w~satellite phone";
                                Vehicle_01.Metadata.searchVehicle += "~w~map";
                                Vehicle_01.Metadata.searchVehicle += "~r~counterfeit money";
                                Vehicle_01.Metadata.searchVehicle += "~r~Fake IDs";
                            }
                            else if (innocentNum2 == 2)
                            {
                                Person_01.Metadata.searchPed += "~r~pictures of human body parts";
                                Person_01.Metadata.searchPed += "~w~satellite phone";
                                Vehicle_01.Metadata.searchVehicle += "~w~map";
                                Vehicle_01.Metadata.searchVehicle += "~r~counterfeit money";
                            }
                            else if (innocentNum2 == 3)
                            {
                                Vehicle_01.Metadata.searchVehicle += "~w~map";
                                Vehicle_01.Metadata.searchVehicle += "~r~counterfeit money";
                                Vehicle_01.Metadata.searchVehicle += "~r~Fake IDs";
                            }
                            calloutType = 2;
                        }
                        else if (num == 4)
                        {
                            // From this outcome on, the caution text drops the word extreme that
                            // the first three outcomes use.
                            Game.DisplayNotification(text, text, Person_01_Persona.FullName, "~y~Drug Smuggling~w~", "Vehicle Description: ~y~" + Vehicle_01_Name + ". ~w~Approach with caution.");

                            int innocentNum2 = descRandom.Next(1, 5);
                            if (innocentNum2 == 1)
                            {
                                Person_01.Metadata.searchPed += "~r~Large quantity of drugs";
                                Vehicle_01.Metadata.searchVehicle += "~w~Scale";
                                Vehicle_01.Metadata.searchVehicle += "~w~Small baggies";
                            }
                            else if (innocentNum2 == 2)
                            {
                                Vehicle_01.Metadata.searchVehicle += "~w~Mask";
                                Vehicle_01.Metadata.searchVehicle += "~w~Rope";
                                Vehicle_01.Metadata.searchVehicle += "~w~Ductape";
                                Person_01.Metadata.searchPed += "~w~Condoms";
                            }
                            else if (innocentNum2 == 3)
                            {
                                Vehicle_01.Metadata.searchVehicle += "~r~Dead body";
                                Vehicle_01.Metadata.searchVehicle += "~r~Bloody clothing";
                            }
                            calloutType = 2;
                        }
                        else if (num == 5)
                        {
                            // Cases 5 and 6 are identical, so the Active Warrant outcome has a
                            // 2-in-19 chance and adds no search items.
                            Game.DisplayNotification(text, text, Person_01_Persona.FullName, "~y~Active Warrant~w~", "Vehicle Description: ~y~" + Vehicle_01_Name + ". ~w~Approach with caution.");
                            calloutType = 3;
                            // The persona is marked wanted only for the warrant outcomes, Petty
                            // Theft, and the repeat-call notice.
                            Person_01_Persona.Wanted = true;
                        }
                        else if (num == 6)
                        {
                            Game.DisplayNotification(text, text, Person_01_Persona.FullName, "~y~Active Warrant~w~", "Vehicle Description: ~y~" + Vehicle_01_Name + ". ~w~Approach with caution.");
                            calloutType = 3;
                            Person_01_Persona.Wanted = true;
                        }
                        else if (num == 7)
                        {
                            Game.DisplayNotification(text, text, Person_01_Persona.FullName, "~y~Shoplifting~w~", "Vehicle Description: ~y~" + Vehicle_01_Name + ". ~w~Approach with caution.");

                            // As in the other branches, a roll of 4 from Next(1, 5) adds no stolen
                            // goods.
                            int innocentNum2 = descRandom.Next(1, 5);
                            if (innocentNum2 == 1)
                            {
                                Vehicle_01.Metadata.searchVehicle += "~r~Stolen goods";
                            }
                            else if (innocentNum2 == 2)
                            {
                                Vehicle_01.Metadata.searchVehicle += "~r~Stolen iPads";
                                Vehicle_01.Metadata.searchVehicle += "~r~Stolen VR headset";
                            }
                            else if (innocentNum2 == 3)
                            {
                                Vehicle_01.Metadata.searchVehicle += "~r~Stolen xbox";
                            }
                            calloutType = 3;
                        }
                        else
                        {
                            // This outcome takes twelve of the nineteen values, which makes Petty
                            // Theft the most likely roll. It adds no search items but does set
                            // Wanted.
                            Game.DisplayNotification(text, text, Person_01_Persona.FullName, "~y~Petty Theft~w~", "Vehicle Description: ~y~" + Vehicle_01_Name + ". ~w~Approach with caution.");
                            calloutType = 3;
                            Person_01_Persona.Wanted = true;
                        }

                        // Called after the notice and items are in place. In FlockHit this is the
                        // only point that sets fullDesc to 1, so it happens only when a roll has
                        // actually been made.
                        rolled(calloutType);
                    }
                    else
                    {
                        // Once fullDesc is 1, every later call shows this fixed notice instead. It
                        // adds no search items and does not call rolled, so the calloutType from
                        // the first roll stays in place.
                        Game.DisplayNotification(text, text, Person_01_Persona.FullName, "~y~Arrest Warrant~w~", "Suspect with warrant spotted in area. Locate and aprehend the suspect.");
                        Person_01_Persona.Wanted = true;
                    }
                }
            });
        }
    }
}
