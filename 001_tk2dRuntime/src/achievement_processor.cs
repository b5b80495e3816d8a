/*
 * Holds the game's achievements as static fields. Simple ones are built from an identifier, a
 * number and a flag. Complex ones are built from an identifier, a list of progress keys and a
 * progress function. Each nested data class supplies such a key list and a GetProgress that reads
 * every key's value from its achievement through GetProgressVarValue, counts the keys whose value
 * is above zero, and returns that count as a percentage of the key total. The key list handed to a
 * constructor and the keys GetProgress reads are kept in step by hand, so both must change
 * together.
 */
using System.Linq;
using UnityEngine;

public static class achievement_processor
{
    /// <summary>
    /// Each simple achievement gets 1 as its second argument except CrawlBane, which gets 100;
    /// every achievement, simple or complex, passes true as the last argument.
    /// </summary>
    public static DMAchievementSimple SkippingSchool = new DMAchievementSimple("ach_skipping", 1, true);
    public static DMAchievementSimple GoodGirl = new DMAchievementSimple("ach_goodgirl", 1, true);
    public static DMAchievementSimple FirstOoze = new DMAchievementSimple("ach_firstooze", 1, true);
    public static DMAchievementSimple BigLights = new DMAchievementSimple("ach_biglights", 1, true);
    public static DMAchievementSimple Boomsticked = new DMAchievementSimple("ach_boomsticked", 1, true);
    public static DMAchievementSimple LittleFriend = new DMAchievementSimple("ach_littlefriend", 1, true);
    public static DMAchievementSimple WarBunny = new DMAchievementSimple("ach_warbunny", 1, true);
    public static DMAchievementSimple QueenDeath = new DMAchievementSimple("ach_queendeath", 1, true);
    public static DMAchievementSimple SamuraiKill = new DMAchievementSimple("ach_samuraikill", 1, true);
    public static DMAchievementSimple Biolabs = new DMAchievementSimple("ach_biolabs", 1, true);
    public static DMAchievementSimple Firestarter = new DMAchievementSimple("ach_firestarter", 1, true);
    public static DMAchievementSimple Firemaster = new DMAchievementSimple("ach_firemaster", 1, true);
    public static DMAchievementSimple CrawlBane = new DMAchievementSimple("ach_crawlbane", 100, true);
    /// <summary>
    /// GetProgress is passed as a method group, so the achievement holds a delegate to the static
    /// method and can call it for a fresh percentage. That method in turn reads back from this same
    /// field.
    /// </summary>
    public static DMAchievementComplex UnfortunateSurvivor = new DMAchievementComplex("ach_unfortunate", UnfortunateSurvivorData.All, UnfortunateSurvivorData.GetProgress, true);
    public static DMAchievementComplex MadEngineer = new DMAchievementComplex("ach_engineer", MadEngineerData.All, MadEngineerData.GetProgress, true);
    public static DMAchievementComplex SemperFodder = new DMAchievementComplex("ach_soldier", SemperFodderData.All, SemperFodderData.GetProgress, true);
    public static DMAchievementComplex OneOfEach = new DMAchievementComplex("ach_oneofeach", OneOfEachData.All, OneOfEachData.GetProgress, true);

    /// <summary>
    /// The eight keys are the strings "1" to "8"; MadEngineerData and SemperFodderData carry on the
    /// numbering with 9 to 16 and 17 to 24.
    /// </summary>
    public static class UnfortunateSurvivorData
    {
        public const string One = "1";
        public const string Two = "2";
        public const string Three = "3";
        public const string Four = "4";
        public const string Five = "5";
        public const string Six = "6";
        public const string Seven = "7";
        public const string Eight = "8";
        /// <summary>
        /// All gives the keys in the same order GetProgress reads them; a key added here also needs
        /// its own read, a term in the score and a new divisor.
        /// </summary>
        public static readonly string[] All = new[]{One, Two, Three, Four, Five, Six, Seven, Eight};

        public static double GetProgress()
        {
            // An out argument must be assigned by the call before it returns, so this starting 0
            // is always replaced.
            var one = 0;
			UnfortunateSurvivor.GetProgressVarValue(One, out one);
			var two = 0;
			UnfortunateSurvivor.GetProgressVarValue(Two, out two);
			var three = 0;
			UnfortunateSurvivor.GetProgressVarValue(Three, out three);
			var four = 0;
			UnfortunateSurvivor.GetProgressVarValue(Four, out four);
			var five = 0;
			UnfortunateSurvivor.GetProgressVarValue(Five, out five);
			var six = 0;
			UnfortunateSurvivor.GetProgressVarValue(Six, out six);
			var seven = 0;
			UnfortunateSurvivor.GetProgressVarValue(Seven, out seven);
			var eight = 0;
			UnfortunateSurvivor.GetProgressVarValue(Eight, out eight);
			// Each key adds 1 if its stored value is above zero, whatever its size, so a value of
			// 5 counts the same as 1, and zero or a negative value counts as not reached.
			var score = (one>0?1:0) + (two>0?1:0) + (three>0?1:0) + (four>0?1:0) + (five>0?1:0) + (six>0?1:0) + (seven>0?1:0) + (eight>0?1:0);
			// A percentage: a partial set returns its share of 100, e.g. 3 of 8 gives 37.5.
			if(score==8) return 100d;
			// Both early returns give what the formula below would, 100 for 8 of 8 and 0 for none.
			if(score==0) return 0d;
			// The cast comes before the division; with int division any partial score would give
			// 0, e.g. 3 / 8 is 0 instead of 0.375.
			return (double)score / 8 * 100d;
        }
    }

    /// <summary>
    /// Same pattern as UnfortunateSurvivorData, but reading from the MadEngineer achievement.
    /// </summary>
    public static class MadEngineerData
    {
        public const string One = "9";
        public const string Two = "10";
        public const string Three = "11";
        public const string Four = "12";
        public const string Five = "13";
        public const string Six = "14";
        public const string Seven = "15";
        public const string Eight = "16";
        public static readonly string[] All = new[]{One, Two, Three, Four, Five, Six, Seven, Eight};

        public static double GetProgress()
        {
            var one = 0;
			MadEngineer.GetProgressVarValue(One, out one);
			var two = 0;
			MadEngineer.GetProgressVarValue(Two, out two);
			var three = 0;
			MadEngineer.GetProgressVarValue(Three, out three);
			var four = 0;
			MadEngineer.GetProgressVarValue(Four, out four);
			var five = 0;
			MadEngineer.GetProgressVarValue(Five, out five);
			var six = 0;
			MadEngineer.GetProgressVarValue(Six, out six);
			var seven = 0;
			MadEngineer.GetProgressVarValue(Seven, out seven);
			var eight = 0;
			MadEngineer.GetProgressVarValue(Eight, out eight);
			var score = (one>0?1:0) + (two>0?1:0) + (three>0?1:0) + (four>0?1:0) + (five>0?1:0) + (six>0?1:0) + (seven>0?1:0) + (eight>0?1:0);
			// The same percentage as UnfortunateSurvivor, e.g. 5 of 8 gives 62.5.
			if(score==8) return 100d;
			if(score==0) return 0d;
			return (double)score / 8 * 100d;
        }
    }

    /// <summary>
    /// Same pattern again for SemperFodder, with keys 17 to 24.
    /// </summary>
    public static class SemperFodderData
    {
        public const string One = "17";
        public const string Two = "18";
        public const string Three = "19";
        public const string Four = "20";
        public const string Five = "21";
        public const string Six = "22";
        public const string Seven = "23";
        public const string Eight = "24";
        public static readonly string[] All = new[]{One, Two, Three, Four, Five, Six, Seven, Eight};

        public static double GetProgress()
        {
            var one = 0;
			SemperFodder.GetProgressVarValue(One, out one);
			var two = 0;
			SemperFodder.GetProgressVarValue(Two, out two);
			var three = 0;
			SemperFodder.GetProgressVarValue(Three, out three);
			var four = 0;
			SemperFodder.GetProgressVarValue(Four, out four);
			var five = 0;
			SemperFodder.GetProgressVarValue(Five, out five);
			var six = 0;
			SemperFodder.GetProgressVarValue(Six, out six);
			var seven = 0;
			SemperFodder.GetProgressVarValue(Seven, out seven);
			var eight = 0;
			SemperFodder.GetProgressVarValue(Eight, out eight);
			var score = (one>0?1:0) + (two>0?1:0) + (three>0?1:0) + (four>0?1:0) + (five>0?1:0) + (six>0?1:0) + (seven>0?1:0) + (eight>0?1:0);
			// The same scale, e.g. 7 of 8 gives 87.5 and a full set of 8 gives 100.
			if(score==8) return 100d;
			if(score==0) return 0d;
			return (double)score / 8 * 100d;
        }
    }

    public static class OneOfEachData
    {
        /// <summary>
        /// The keys here are enemy names rather than numbers, and there are six, so the score check
        /// and the divisor use 6.
        /// </summary>
        public const string Exploder = "Exploder";
        public const string BabyCrawler = "BabyCrawler";
        public const string Crawler = "Crawler";
        public const string BigCousin = "BigCousin";
        public const string Seeker = "Seeker";
        public const string Samurai = "Samurai";
        public static readonly string[] All = new[]{Exploder, BabyCrawler, Crawler, BigCousin, Seeker, Samurai};

        public static double GetProgress()
        {
            var exploder = 0;
			OneOfEach.GetProgressVarValue(Exploder, out exploder);
			var babycrawler = 0;
			OneOfEach.GetProgressVarValue(BabyCrawler, out babycrawler);
			var crawler = 0;
			OneOfEach.GetProgressVarValue(Crawler, out crawler);
			var bigcousin = 0;
			OneOfEach.GetProgressVarValue(BigCousin, out bigcousin);
			var seeker = 0;
			OneOfEach.GetProgressVarValue(Seeker, out seeker);
			var samurai = 0;
			OneOfEach.GetProgressVarValue(Samurai, out samurai);
			// Any value above zero under a name marks it as done; e.g. Crawler at 12 and the rest
			// at 0 gives 1 of 6, about 16.67.
			var score = (exploder>0?1:0) + (babycrawler>0?1:0) + (crawler>0?1:0) + (bigcousin>0?1:0) + (seeker>0?1:0) + (samurai>0?1:0);
			if(score==6) return 100d;
			if(score==0) return 0d;
			// For example, 4 of 6 types returns 66.66...
			return (double)score / 6 * 100d;
        }
    }

    /// <summary>
    /// Reads its three keys from the OneOfEach achievement instead of an achievement of its own,
    /// and divides by 3.
    /// </summary>
    public static class OneOfEach2Data
    {
        public const string InfestedHuman = "InfestedHuman";
        public const string MutatedHuman = "MutatedHuman";
        public const string Skraax = "Skraax";
        public static readonly string[] All = new[]{InfestedHuman, MutatedHuman, Skraax};

        public static double GetProgress()
        {
            var infestedhuman = 0;
			OneOfEach.GetProgressVarValue(InfestedHuman, out infestedhuman);
			var mutatedhuman = 0;
			OneOfEach.GetProgressVarValue(MutatedHuman, out mutatedhuman);
			var skraax = 0;
			OneOfEach.GetProgressVarValue(Skraax, out skraax);
			// A value above zero under each of the three names counts once, so 1 of 3 gives
			// 33.33...
			var score = (infestedhuman>0?1:0) + (mutatedhuman>0?1:0) + (skraax>0?1:0);
			if(score==3) return 100d;
			if(score==0) return 0d;
			// For example, 2 of 3 returns 66.66...; a full set of 3 returns 100.
			return (double)score / 3 * 100d;
        }
    }
}
