/*
 * Declares one state enum per callout type, each naming the stages for that callout. Every enum
 * begins with EnRoute, so EnRoute is 0 and is the default value of any uninitialised field of
 * these types. The later members, their order and their numeric values differ from enum to enum.
 */
namespace SelraNo.Callouts
{
    /// <summary>
    /// Most enums below repeat this four-member shape, EnRoute, OnScene, Investigating, Fleeing,
    /// with values 0 to 3 in that order. Fleeing is therefore 3 here, but 4 or 5 in the longer
    /// enums.
    /// </summary>
    public enum EAbandonedVehicleState      { EnRoute, OnScene, Investigating, Fleeing }
    public enum EActiveShooterState         { EnRoute, OnScene, Investigating, Fleeing }
    public enum EAirAssistState             { EnRoute, OnScene, Investigating, Fleeing }
    public enum EAnimalInRoadWayState       { EnRoute, OnScene, Investigating, Fleeing }
    public enum EBackupRequiredState        { EnRoute, OnScene, Investigating, Fleeing }
    /// <summary>
    /// Arrived sits between OnScene and Investigating. This shifts Investigating to 3 and Fleeing
    /// to 4, so numeric comparisons or stored values must follow this enum's own numbering.
    /// </summary>
    public enum EBarFightState              { EnRoute, OnScene, Arrived, Investigating, Fleeing, Result }
    public enum EDepartmentOperationState   { EnRoute, OnScene, Investigating, Fleeing }
    public enum EDisabledVehicleState       { EnRoute, OnScene, Investigating, Fleeing }
    public enum EDisorderlyConductState     { EnRoute, OnScene, Investigating, Fleeing }
    /// <summary>
    /// Handling and Complete extend the list, which puts Fleeing at 5 and Complete last at 7.
    /// </summary>
    public enum EDomesticState              { EnRoute, OnScene, Arrived, Investigating, Handling, Fleeing, Result, Complete }
    /// <summary>
    /// Unlike most enums here, Arrived comes after Investigating, so Investigating keeps 2 and
    /// Arrived takes 3.
    /// </summary>
    public enum EEscortState                { EnRoute, OnScene, Investigating, Arrived, Fleeing }
    public enum EFireAssistgState           { EnRoute, OnScene, Arrived, Investigating, Fleeing, Result }
    public enum EFlockHitState              { EnRoute, OnScene, Investigating, Fleeing }
    public enum EGunStoreRobberyState       { EnRoute, OnScene, Arrived, Investigating, Fleeing, Result }
    public enum EMutualAidChaseState        { EnRoute, OnScene, Investigating, Fleeing }
    public enum EObjectInRoadwayState       { EnRoute, OnScene, Investigating, Fleeing }
    public enum EOfficerDownState           { EnRoute, OnScene, Investigating, Fleeing }
    public enum EPCPOverdoseState           { EnRoute, OnScene, Investigating, Handling, Fleeing }
    public enum EPedestrianHitState         { EnRoute, OnScene, Arrived, Investigating, Fleeing, Result }
    public enum EPersonWithWeaponState      { EnRoute, OnScene, Investigating, Fleeing }
    public enum EPetTrappedState            { EnRoute, OnScene, Arrived, Investigating, Fleeing, Result, Complete }
    public enum EPoliceImpersonatorState    { EnRoute, OnScene, Investigating, Fleeing }
    public enum ERoadRage2State             { EnRoute, OnScene, Investigating, Fleeing }
    public enum ERoadRageState              { EnRoute, OnScene, Investigating, Handling, Fleeing }
    public enum ERoadkillState              { EnRoute, OnScene, Arrived, Investigating, Fleeing, Result }
    public enum ESecurityAssistanceState    { EnRoute, OnScene, Arrived, Investigating, Handling, Fleeing, Result, Complete }
    public enum EShootingChaseState         { EnRoute, OnScene, Investigating, Fleeing }
    public enum EShoplifting2State          { EnRoute, OnScene, Arrived, Investigating, Fleeing, Result, Complete }
    public enum EShopliftingState           { EnRoute, OnScene, Arrived, Investigating, Fleeing, Result }
    public enum EShotSpotterState           { EnRoute, OnScene, Investigating, Handling, Fleeing }
    public enum ESilentAlarmState           { EnRoute, OnScene, Investigating, Fleeing }
    /// <summary>
    /// Arrived precedes OnScene, the reverse of the other enums that contain both, so OnScene is 2
    /// rather than 1.
    /// </summary>
    public enum ESolicitationState          { EnRoute, Arrived, OnScene, Investigating, Fleeing }
    public enum EStolenBikeState            { EnRoute, OnScene, Investigating, Fleeing }
    public enum EStolenMoneyTruckState      { EnRoute, OnScene, Investigating, Fleeing }
    public enum EStreetFightState           { EnRoute, OnScene, Investigating, Handling, Fleeing }
    public enum ESuspiciousPersonState      { EnRoute, OnScene, Investigating, Fleeing }
    public enum ESuspiciousVehicleState     { EnRoute, OnScene, Arrived, Investigating, Fleeing, Result }
    public enum ETestingState               { EnRoute, OnScene, Investigating, Fleeing }
    /// <summary>
    /// No Investigating member; Arrived takes its place at 1, OnScene is 2 and Fleeing stays 3.
    /// </summary>
    public enum ETrafficAccidentState       { EnRoute, Arrived, OnScene, Fleeing }
    /// <summary>
    /// Working1 holds the slot Investigating has elsewhere, value 2. The traffic report enum on the
    /// next line uses the same layout.
    /// </summary>
    public enum ETrafficControlState        { EnRoute, OnScene, Working1, Fleeing }
    public enum ETrafficReportState         { EnRoute, OnScene, Working1, Fleeing }
    public enum ETrafficStopBackupState     { EnRoute, OnScene, Investigating, Fleeing }
    /// <summary>
    /// Result comes before Fleeing here, making Fleeing last at 5. The other enums with Result
    /// place it after Fleeing.
    /// </summary>
    public enum ETransitAssistanceState     { EnRoute, Arrived, OnScene, Investigating, Result, Fleeing }
    public enum EUnknownTroubleState        { EnRoute, OnScene, Investigating, Handling, Fleeing }
    public enum EVehicleBOLOState           { EnRoute, OnScene, Investigating, Fleeing }
    public enum EVehicleInDitchState        { EnRoute, OnScene, Investigating, Fleeing }
    public enum EVehicleOnTrainTracksState  { EnRoute, OnScene, Investigating, Fleeing }
}
