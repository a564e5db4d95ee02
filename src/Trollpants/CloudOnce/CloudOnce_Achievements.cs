/*
 * Supplies fixed identifier strings for achievements and leaderboards, plus one shared
 * UnifiedAchievement object per achievement. CloudIDs only returns string literals through getter
 * properties, grouped into achievement IDs and leaderboard IDs. Achievements builds each
 * UnifiedAchievement once in a static readonly field, pairing a short name with the same ID
 * literal that CloudIDs returns. It exposes each one through a getter, so every caller gets the
 * same instance. Each ID literal is typed twice, once in CloudIDs and once in a constructor call,
 * so renaming an achievement means editing both places as well as the property names.
 */
using Trollpants.CloudOnce.Internal;
namespace Trollpants.CloudOnce{
    /// <summary>
    /// Holds only lookup strings; nothing here calls a service or keeps state.
    /// </summary>
    public static class CloudIDs {
        public static class AchievementIDs {
            /// <summary>
            /// Each getter returns a string literal, so repeated reads give the same interned
            /// string. Because these are properties rather than const fields, they can't be used as
            /// switch case labels or attribute arguments.
            /// </summary>
            public static string chapter1Complete {
				get { return "ACHIEVEMENT_ID_CHAPTER1_COMPLETE"; }
            }
            public static string chapter2Complete {
				get { return "ACHIEVEMENT_ID_CHAPTER2_COMPLETE"; }
            }
            public static string chapter3Complete {
				get { return "ACHIEVEMENT_ID_CHAPTER3_COMPLETE"; }
            }
            public static string chapter4Complete {
				get { return "ACHIEVEMENT_ID_CHAPTER4_COMPLETE"; }
            }
            /// <summary>
            /// The Complete IDs run from chapter1 through chapter5, the same naming the chapter
            /// leaderboards below use.
            /// </summary>
            public static string chapter5Complete {
				get { return "ACHIEVEMENT_ID_CHAPTER5_COMPLETE"; }
            }
            public static string masterExplorer {
				get { return "ACHIEVEMENT_ID_MASTER_EXPLORER"; }
            }
            public static string taser {
				get { return "ACHIEVEMENT_ID_TASER"; }
            }
            public static string jetpack {
				get { return "ACHIEVEMENT_ID_JETPACK"; }
            }
            /// <summary>
            /// Perfect IDs are entries separate from the Complete IDs of the same chapter; nothing
            /// here links one to the other.
            /// </summary>
            public static string chapter1Perfect {
				get { return "ACHIEVEMENT_ID_CHAPTER1_PERFECT"; }
            }
            public static string chapter2Perfect {
				get { return "ACHIEVEMENT_ID_CHAPTER2_PERFECT"; }
            }
            public static string chapter3Perfect {
				get { return "ACHIEVEMENT_ID_CHAPTER3_PERFECT"; }
            }
            public static string chapter4Perfect {
				get { return "ACHIEVEMENT_ID_CHAPTER4_PERFECT"; }
            }
            public static string chapter5Perfect {
				get { return "ACHIEVEMENT_ID_CHAPTER5_PERFECT"; }
            }
            /// <summary>
            /// The death IDs are only identifiers; no count of deaths is kept or checked in this
            /// class.
            /// </summary>
            public static string firstDeath {
				get { return "ACHIEVEMENT_ID_FIRST_DEATH"; }
            }
            public static string fifthDeath {
				get { return "ACHIEVEMENT_ID_FIFTH_DEATH"; }
            }
            public static string tenthDeath {
				get { return "ACHIEVEMENT_ID_TENTH_DEATH"; }
            }
            public static string fifteenthDeath {
				get { return "ACHIEVEMENT_ID_FIFTEENTH_DEATH"; }
            }
            public static string laserSurgery {
				get { return "ACHIEVEMENT_ID_LASER_SURGERY"; }
            }
            public static string sawMassacre {
				get { return "ACHIEVEMENT_ID_SAW_MASSACRE"; }
            }
            public static string lostInSpace {
				get { return "ACHIEVEMENT_ID_LOST_IN_SPACE"; }
            }
            /// <summary>
            /// The property name and its ID both use the spelling pankake. Changing the spelling in
            /// the literal would change the ID string that is reported.
            /// </summary>
            public static string pankake {
				get { return "ACHIEVEMENT_ID_PANKAKE"; }
            }
            public static string seeTheLight {
				get { return "ACHIEVEMENT_ID_SEE_THE_LIGHT"; }
            }
            public static string horseRider {
				get { return "ACHIEVEMENT_ID_HORSE_RIDER"; }
            }
            /// <summary>
            /// blowtorch and useBlowTorch are two distinct IDs. BLOWTORCH is one word while
            /// USE_BLOW_TORCH splits it, so the literals must not be normalised to a single form.
            /// </summary>
            public static string blowtorch {
				get { return "ACHIEVEMENT_ID_BLOWTORCH"; }
            }
            public static string useBlowTorch {
				get { return "ACHIEVEMENT_ID_USE_BLOW_TORCH"; }
            }
            public static string mirrorMaster {
				get { return "ACHIEVEMENT_ID_MIRROR_MASTER"; }
            }
            public static string accessGenerator {
				get { return "ACHIEVEMENT_ID_ACCESS_GENERATOR"; }
            }
            public static string restartGenerator {
				get { return "ACHIEVEMENT_ID_RESTART_GENERATOR"; }
            }
            public static string toTheDeath {
				get { return "ACHIEVEMENT_ID_TO_THE_DEATH"; }
            }
            public static string freeLog {
				get { return "ACHIEVEMENT_ID_FREE_LOG"; }
            }
            public static string freeCrows {
				get { return "ACHIEVEMENT_ID_FREE_CROWS"; }
            }
            public static string openGreatDoor {
				get { return "ACHIEVEMENT_ID_OPEN_GREAT_DOOR"; }
            }
            public static string gift {
				get { return "ACHIEVEMENT_ID_GIFT"; }
            }
            public static string whiteDoor {
				get { return "ACHIEVEMENT_ID_WHITE_DOOR"; }
            }
            /// <summary>
            /// The property is grassHopper while the ID splits the word as GRASS_HOPPER. The
            /// mapping from camel case to the upper-case ID is written by hand, not derived.
            /// </summary>
            public static string grassHopper {
				get { return "ACHIEVEMENT_ID_GRASS_HOPPER"; }
            }
            public static string rate {
				get { return "ACHIEVEMENT_ID_RATE"; }
            }
            public static string loopEnding {
				get { return "ACHIEVEMENT_ID_LOOP_ENDING"; }
            }
            public static string treeEnding {
				get { return "ACHIEVEMENT_ID_TREE_ENDING"; }
            }
            /// <summary>
            /// Last achievement ID. A new one also needs a matching field and property in
            /// Achievements further down.
            /// </summary>
            public static string perfectWorld {
				get { return "ACHIEVEMENT_ID_PERFECT_WORLD"; }
            }
		}
        /// <summary>
        /// Leaderboards get string IDs only; unlike achievements, no wrapper objects are built for
        /// them here.
        /// </summary>
        public static class LeaderboardIDs {
			public static string chapter1 {
				get { return "LEADERBOARD_ID_CHAPTER1"; }
			}
			public static string chapter2 {
				get { return "LEADERBOARD_ID_CHAPTER2"; }
			}
			public static string chapter3 {
				get { return "LEADERBOARD_ID_CHAPTER3"; }
			}
			public static string chapter4 {
				get { return "LEADERBOARD_ID_CHAPTER4"; }
			}
			public static string chapter5 {
				get { return "LEADERBOARD_ID_CHAPTER5"; }
			}
			/// <summary>
			/// Leaderboard for the whole game, alongside the five per-chapter ones.
			/// </summary>
			public static string entireGame {
				get { return "LEADERBOARD_ID_ENTIRE_GAME"; }
			}
        }
	}
	/// <summary>
	/// Exposes a ready-made UnifiedAchievement for each ID in CloudIDs.AchievementIDs, under the
	/// same property names.
	/// </summary>
	public static class Achievements {
	    /// <summary>
	    /// The first argument repeats the property name and the second repeats the ID literal from
	    /// CloudIDs. The type's static initializer sets these fields before any of them is first
	    /// read, and readonly keeps other code from swapping in another instance.
	    /// </summary>
	    private static readonly UnifiedAchievement s_chapter1Complete = new UnifiedAchievement("chapter1Complete", "ACHIEVEMENT_ID_CHAPTER1_COMPLETE");
	    private static readonly UnifiedAchievement s_chapter2Complete = new UnifiedAchievement("chapter2Complete", "ACHIEVEMENT_ID_CHAPTER2_COMPLETE");
	    private static readonly UnifiedAchievement s_chapter3Complete = new UnifiedAchievement("chapter3Complete", "ACHIEVEMENT_ID_CHAPTER3_COMPLETE");
	    private static readonly UnifiedAchievement s_chapter4Complete = new UnifiedAchievement("chapter4Complete", "ACHIEVEMENT_ID_CHAPTER4_COMPLETE");
	    private static readonly UnifiedAchievement s_chapter5Complete = new UnifiedAchievement("chapter5Complete", "ACHIEVEMENT_ID_CHAPTER5_COMPLETE");
	    private static readonly UnifiedAchievement s_masterExplorer = new UnifiedAchievement("masterExplorer", "ACHIEVEMENT_ID_MASTER_EXPLORER");
	    private static readonly UnifiedAchievement s_taser = new UnifiedAchievement("taser", "ACHIEVEMENT_ID_TASER");
	    private static readonly UnifiedAchievement s_jetpack = new UnifiedAchievement("jetpack", "ACHIEVEMENT_ID_JETPACK");
	    private static readonly UnifiedAchievement s_chapter1Perfect = new UnifiedAchievement("chapter1Perfect", "ACHIEVEMENT_ID_CHAPTER1_PERFECT");
	    private static readonly UnifiedAchievement s_chapter2Perfect = new UnifiedAchievement("chapter2Perfect", "ACHIEVEMENT_ID_CHAPTER2_PERFECT");
	    private static readonly UnifiedAchievement s_chapter3Perfect = new UnifiedAchievement("chapter3Perfect", "ACHIEVEMENT_ID_CHAPTER3_PERFECT");
	    private static readonly UnifiedAchievement s_chapter4Perfect = new UnifiedAchievement("chapter4Perfect", "ACHIEVEMENT_ID_CHAPTER4_PERFECT");
	    private static readonly UnifiedAchievement s_chapter5Perfect = new UnifiedAchievement("chapter5Perfect", "ACHIEVEMENT_ID_CHAPTER5_PERFECT");
	    private static readonly UnifiedAchievement s_firstDeath = new UnifiedAchievement("firstDeath", "ACHIEVEMENT_ID_FIRST_DEATH");
	    private static readonly UnifiedAchievement s_fifthDeath = new UnifiedAchievement("fifthDeath", "ACHIEVEMENT_ID_FIFTH_DEATH");
	    private static readonly UnifiedAchievement s_tenthDeath = new UnifiedAchievement("tenthDeath", "ACHIEVEMENT_ID_TENTH_DEATH");
	    private static readonly UnifiedAchievement s_fifteenthDeath = new UnifiedAchievement("fifteenthDeath", "ACHIEVEMENT_ID_FIFTEENTH_DEATH");
	    private static readonly UnifiedAchievement s_laserSurgery = new UnifiedAchievement("laserSurgery", "ACHIEVEMENT_ID_LASER_SURGERY");
	    private static readonly UnifiedAchievement s_sawMassacre = new UnifiedAchievement("sawMassacre", "ACHIEVEMENT_ID_SAW_MASSACRE");
	    private static readonly UnifiedAchievement s_lostInSpace = new UnifiedAchievement("lostInSpace", "ACHIEVEMENT_ID_LOST_IN_SPACE");
	    private static readonly UnifiedAchievement s_pankake = new UnifiedAchievement("pankake", "ACHIEVEMENT_ID_PANKAKE");
	    private static readonly UnifiedAchievement s_seeTheLight = new UnifiedAchievement("seeTheLight", "ACHIEVEMENT_ID_SEE_THE_LIGHT");
	    private static readonly UnifiedAchievement s_horseRider = new UnifiedAchievement("horseRider", "ACHIEVEMENT_ID_HORSE_RIDER");
	    private static readonly UnifiedAchievement s_blowtorch = new UnifiedAchievement("blowtorch", "ACHIEVEMENT_ID_BLOWTORCH");
	    private static readonly UnifiedAchievement s_useBlowTorch = new UnifiedAchievement("useBlowTorch", "ACHIEVEMENT_ID_USE_BLOW_TORCH");
	    private static readonly UnifiedAchievement s_mirrorMaster = new UnifiedAchievement("mirrorMaster", "ACHIEVEMENT_ID_MIRROR_MASTER");
	    private static readonly UnifiedAchievement s_accessGenerator = new UnifiedAchievement("accessGenerator", "ACHIEVEMENT_ID_ACCESS_GENERATOR");
	    private static readonly UnifiedAchievement s_restartGenerator = new UnifiedAchievement("restartGenerator", "ACHIEVEMENT_ID_RESTART_GENERATOR");
	    private static readonly UnifiedAchievement s_toTheDeath = new UnifiedAchievement("toTheDeath", "ACHIEVEMENT_ID_TO_THE_DEATH");
	    private static readonly UnifiedAchievement s_freeLog = new UnifiedAchievement("freeLog", "ACHIEVEMENT_ID_FREE_LOG");
	    private static readonly UnifiedAchievement s_freeCrows = new UnifiedAchievement("freeCrows", "ACHIEVEMENT_ID_FREE_CROWS");
	    private static readonly UnifiedAchievement s_openGreatDoor = new UnifiedAchievement("openGreatDoor", "ACHIEVEMENT_ID_OPEN_GREAT_DOOR");
	    private static readonly UnifiedAchievement s_gift = new UnifiedAchievement("gift", "ACHIEVEMENT_ID_GIFT");
	    private static readonly UnifiedAchievement s_whiteDoor = new UnifiedAchievement("whiteDoor", "ACHIEVEMENT_ID_WHITE_DOOR");
	    private static readonly UnifiedAchievement s_grassHopper = new UnifiedAchievement("grassHopper", "ACHIEVEMENT_ID_GRASS_HOPPER");
	    private static readonly UnifiedAchievement s_rate = new UnifiedAchievement("rate", "ACHIEVEMENT_ID_RATE");
	    private static readonly UnifiedAchievement s_loopEnding = new UnifiedAchievement("loopEnding", "ACHIEVEMENT_ID_LOOP_ENDING");
	    private static readonly UnifiedAchievement s_treeEnding = new UnifiedAchievement("treeEnding", "ACHIEVEMENT_ID_TREE_ENDING");
	    /// <summary>
	    /// The fields and the properties below follow the same order as CloudIDs.AchievementIDs,
	    /// which makes a missing entry easy to spot when comparing the lists.
	    /// </summary>
	    private static readonly UnifiedAchievement s_perfectWorld = new UnifiedAchievement("perfectWorld", "ACHIEVEMENT_ID_PERFECT_WORLD");

		/// <summary>
		/// Returns the cached field, so every read hands back the same object and any state it
		/// holds is shared by all callers.
		/// </summary>
		public static UnifiedAchievement chapter1Complete {
            get { return s_chapter1Complete; }
	    }
		public static UnifiedAchievement chapter2Complete {
            get { return s_chapter2Complete; }
	    }
		public static UnifiedAchievement chapter3Complete {
            get { return s_chapter3Complete; }
	    }
		public static UnifiedAchievement chapter4Complete {
            get { return s_chapter4Complete; }
	    }
		public static UnifiedAchievement chapter5Complete {
            get { return s_chapter5Complete; }
	    }
		public static UnifiedAchievement masterExplorer {
            get { return s_masterExplorer; }
	    }
		public static UnifiedAchievement taser {
            get { return s_taser; }
	    }
		public static UnifiedAchievement jetpack {
            get { return s_jetpack; }
	    }
		public static UnifiedAchievement chapter1Perfect {
            get { return s_chapter1Perfect; }
	    }
		public static UnifiedAchievement chapter2Perfect {
            get { return s_chapter2Perfect; }
	    }
		public static UnifiedAchievement chapter3Perfect {
            get { return s_chapter3Perfect; }
	    }
		public static UnifiedAchievement chapter4Perfect {
            get { return s_chapter4Perfect; }
	    }
		public static UnifiedAchievement chapter5Perfect {
            get { return s_chapter5Perfect; }
	    }
		/// <summary>
		/// As with the CloudIDs entries, the death achievements carry no counting logic of their
		/// own.
		/// </summary>
		public static UnifiedAchievement firstDeath {
            get { return s_firstDeath; }
	    }
		public static UnifiedAchievement fifthDeath {
            get { return s_fifthDeath; }
	    }
		public static UnifiedAchievement tenthDeath {
            get { return s_tenthDeath; }
	    }
		public static UnifiedAchievement fifteenthDeath {
            get { return s_fifteenthDeath; }
	    }
		public static UnifiedAchievement laserSurgery {
            get { return s_laserSurgery; }
	    }
		public static UnifiedAchievement sawMassacre {
            get { return s_sawMassacre; }
	    }
		public static UnifiedAchievement lostInSpace {
            get { return s_lostInSpace; }
	    }
		public static UnifiedAchievement pankake {
            get { return s_pankake; }
	    }
		public static UnifiedAchievement seeTheLight {
            get { return s_seeTheLight; }
	    }
		public static UnifiedAchievement horseRider {
            get { return s_horseRider; }
	    }
		public static UnifiedAchievement blowtorch {
            get { return s_blowtorch; }
	    }
		public static UnifiedAchievement useBlowTorch {
            get { return s_useBlowTorch; }
	    }
		public static UnifiedAchievement mirrorMaster {
            get { return s_mirrorMaster; }
	    }
		public static UnifiedAchievement accessGenerator {
            get { return s_accessGenerator; }
	    }
		public static UnifiedAchievement restartGenerator {
            get { return s_restartGenerator; }
	    }
		public static UnifiedAchievement toTheDeath {
            get { return s_toTheDeath; }
	    }
		public static UnifiedAchievement freeLog {
            get { return s_freeLog; }
	    }
		public static UnifiedAchievement freeCrows {
            get { return s_freeCrows; }
	    }
		public static UnifiedAchievement openGreatDoor {
            get { return s_openGreatDoor; }
	    }
		public static UnifiedAchievement gift {
            get { return s_gift; }
	    }
		public static UnifiedAchievement whiteDoor {
            get { return s_whiteDoor; }
	    }
		public static UnifiedAchievement grassHopper {
            get { return s_grassHopper; }
	    }
		public static UnifiedAchievement rate {
            get { return s_rate; }
	    }
		public static UnifiedAchievement loopEnding {
            get { return s_loopEnding; }
	    }
		public static UnifiedAchievement treeEnding {
            get { return s_treeEnding; }
	    }
		/// <summary>
		/// Last accessor. Adding an achievement means a new field above, a new getter here and a
		/// new ID in CloudIDs.
		/// </summary>
		public static UnifiedAchievement perfectWorld {
            get { return s_perfectWorld; }
	    }
	}
}
