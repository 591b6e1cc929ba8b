/*
 * Enemy tags grouped into numeric ranges: main categories from 100 in steps of 10, fields from
 * 1000, levels from 2000 and nicknames from 3000.
 */
namespace Pawn.Enemies
{
    public enum EnemyTag
    {
        // Main Category
        Beast = 100,
        Shooter = 110,
        Lancer = 120,
        Kamikaze = 130,
        Warrior = 140,
        Turret = 150,
        Slinger = 160,
        
        // Sub Category
        BeastSub = 101,
        ShooterSub = 111,
        LancerSub = 121,
        KamikazeSub = 131,
        WarriorSub = 141,
        TurretSub = 151,
        SlingerSub = 161,
        
        // Field
        Miniboss = 1000,
        Boss = 1001,
        
        // Level
        Paris = 2000,
        Berlin = 2001,
        Atlantis = 2002,
        Area51 = 2003,
        
        // Nicknames
        Berserker = 3000,
        Demolitionist = 3001,
        Tyrant = 3002,
    }
}
