/*
 * Cinematic identifiers; None is zero, so a default-initialized field names no cinematic, and the
 * twelve others take 1 to 12.
 */
namespace Oblelin.Game.Cinematic;

public enum CinematicID
{
    None,
    RestoreHQ,
    RestoreCloningFacility,
    RestoreScienceLab,
    Recycler,
    ProcessingPlant,
    ScanningTower,
    Mission0Cinematic,
    Mission6PEAExitSeedVault,
    BaseCampDiscovered,
    VeronikaLanding,
    DanielArriving,
    OutpostArriving
}
