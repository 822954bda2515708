/*
 * Groups the enums that describe platforms: the kind of object that can be placed, the themed
 * floor that is shown, the size class of a segment and its position category.
 */
using Solmevio.Editors;

public class Platform
{
    //Do NOT insert or change the order of the items

    public enum InteractionObject
    {
        /// <summary>
        /// Values are numbered implicitly from 0 in declaration order, so Cone is 0. Each inserted
        /// entry shifts every value after it, and any stored integers would then point at different
        /// objects.
        /// </summary>
        Cone,
        Easel,
        PaperBox,
        Exhauster,//New obstacle

        LargeSkylight,
        SmallSkylight,
		LargeRooftop,
		SmallRooftop,

        /// <summary>
        /// EnumAttribute attaches a text label. Labels are not unique: Hurdles appears on three
        /// entries and Random on two, so they cannot serve as keys.
        /// </summary>
        [EnumAttribute("Soft currency")]
        SoftCurrency,
        [EnumAttribute("Bonus Soft Currency")]
        BonusSoftCurrency,
        [EnumAttribute("Hard Currency")]
        HardCurrency,

        SpecialBox,

        //Modification's a
        Battery,
        Elevator,
        Headphone,
        Boots,

         //Specials
        Hurdles,

        //STATIC GROUND OBSTACLES 
        [EnumAttribute("Armadillo")]
        StaticGroundObstacle_01,
        [EnumAttribute("Crocodile")]
        StaticGroundObstacle_02,
        [EnumAttribute("Guara wolf")]
        StaticGroundObstacle_03,
        [EnumAttribute("Hedgehog")]
        StaticGroundObstacle_04,
        [EnumAttribute("Octopus")]
        StaticGroundObstacle_05,
        [EnumAttribute("Murshrooms")]
        StaticGroundObstacle_06,
        [EnumAttribute("Sand Castle")]
        StaticGroundObstacle_07,
        [EnumAttribute("Tree Trunk")]
        StaticGroundObstacle_08,
        [EnumAttribute("Coconuts")]
        StaticGroundObstacle_09,
        [EnumAttribute("Hurdles")]
        StaticGroundObstacle_10,

        //STATIC AIR OBSTACLES
        [EnumAttribute("Carnivorous")]
        StaticAirObstacle_01,
        [EnumAttribute("Monkey")]
        StaticAirObstacle_02,
        [EnumAttribute("Sucuri Snake")]
        StaticAirObstacle_03,

        //MOVING GROUND OBSTACLES
        [EnumAttribute("Crab")]
        MovingGroundObstacle_01,
        [EnumAttribute("Hedgehog walk")]
        MovingGroundObstacle_02,
        [EnumAttribute("Armadillo Jumper")]
        MovingGroundObstacle_03,

        //MOVING AIR OBSTACLES
        [EnumAttribute("Arara")]
        MovingAirObstacle_01,
        [EnumAttribute("Tucano")]
        MovingAirObstacle_02,

		//MOVING RANDOM OBSTACLE

		[EnumAttribute("Random")]
		RandomMovingGroundObstacle,

        [EnumAttribute("Random")]
        RandomAirGroundObstacle,


        //POWERUPS!
        [EnumAttribute("Powerup Defined in xml")]
        PowerupByBalance,

        [EnumAttribute("Invulnerability")]
        Invulnerability,
        [EnumAttribute("DoubleCoins")]
        DoubleCoins,
        [EnumAttribute("Magnetic")]
        Magnetic,

        [EnumAttribute("100 m")]
        SpecialMode1,
        [EnumAttribute("Long Jump")]
        SpecialMode2,
        [EnumAttribute("Hurdles")]
        SpecialMode3,
    }

    /// <summary>
    /// PlatformInteractionConfigSelector starts from None, so its first lookup always counts as a
    /// floor change. PlatformPosition.Created activates only the floor object whose value matches
    /// the requested one.
    /// </summary>
    public enum Floor
    {
        [EnumAttribute("Forest")]
        Default, //DEFAULT IS FOREST

        [EnumAttribute("Beach")]
        Mod_1,

        [EnumAttribute("Camp")]
        Mod_2,

        [EnumAttribute("100m Dash")]
        Special_1,

        [EnumAttribute("Long Jump")]
        Special_2,

        [EnumAttribute("Hurdles")]
        Special_3,

        [EnumAttribute("None")]
        None,
    }

    public enum Size
    {
        Normal, //16 slots, Normal Size
        Transitor, //8 slots
        InitMod, //3 slots
        FinishMod, //3 slots
        InitialPlatform, //1 slot
		LoopMod,
    }

    /// <summary>
    /// Stored in PlatformPosition.position and read and written through its Position property.
    /// </summary>
    public enum Position
    {
        Up,
        Down,
        Far,
        Continuous,
    }
}
