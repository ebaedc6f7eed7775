/*
 * Table of audio asset names: two folder prefixes, two music names and many sound effect names
 * grouped under the channel markers. Every member is a public static string that is neither const
 * nor readonly, so any code can reassign a name at runtime and all later readers see the change.
 * Field names often differ from the stored values, so callers should read the field rather than
 * build a clip name from it.
 */
namespace GameDefine {
    public static class AudioDefine {
        /// <summary>
        /// Both prefixes end in a slash, so concatenating a prefix and a name needs no separator:
        /// for example, PATH_MUSIC + MUSIC_BGM_Mainmenu gives "Music/BGM_Mainmenu_2".
        /// </summary>
        public static string PATH_MUSIC = "Music/";
        public static string PATH_SOUND = "Sound/";

        //Channel
        public static string MUSIC_BGM_Battlescreen = "BGM_Battlescreen_2";
        /// <summary>
        /// Like the battle track above, the menu track's value carries a _2 suffix that the field
        /// name lacks.
        /// </summary>
        public static string MUSIC_BGM_Mainmenu = "BGM_Mainmenu_2";

        //Channel1
        public static string SOUND_SFX_UpgradeButton = "SFX_Button_Upgrade";
        /// <summary>
        /// Of the three button clips, UpgradeButton reverses its word order in the value, while the
        /// Close and plain Button values both end in _1.
        /// </summary>
        public static string SOUND_SFX_Button_Close = "SFX_Button_Close_1";
        public static string SOUND_SFX_FoundMatch = "SFX_FoundMatch";
        /// <summary>
        /// The value does not follow the field name here; it names an Intro_Rewind clip.
        /// </summary>
        public static string SOUND_SFX_EndIntroSeq = "SFX_Intro_Rewind";
        public static string SOUND_SFX_Button = "SFX_Button_1";
        public static string SOUND_SFX_OpenChest = "SFX_OpenChest";
        /// <summary>
        /// The three voice fields (60 seconds, countdown, and Choose further down) map to values
        /// with a VO infix and a _4 suffix.
        /// </summary>
        public static string SOUND_SFX_Overtime60Seconds = "SFX_VO_60seconds_4";
        public static string SOUND_SFX_10SecondsCountdown = "SFX_VO_Countdown_4";
        /// <summary>
        /// Every Intro field maps IntroX to SFX_Intro_X, for example IntroThud2 to SFX_Intro_Thud2.
        /// SOUND_SFX_VO_Choose, which sits inside this run, is not an intro clip.
        /// </summary>
        public static string SOUND_SFX_IntroRattleIn = "SFX_Intro_RattleIn";
        public static string SOUND_SFX_IntroRattleOut = "SFX_Intro_RattleOut";
        public static string SOUND_SFX_IntroScopeIn = "SFX_Intro_ScopeIn";
        public static string SOUND_SFX_IntroScopeOut = "SFX_Intro_ScopeOut";
        public static string SOUND_SFX_IntroProjector = "SFX_Intro_Projector";
        public static string SOUND_SFX_IntroBeepName = "SFX_Intro_BeepName";
        public static string SOUND_SFX_IntroWarehouseLight = "SFX_Intro_WarehouseLight";
        public static string SOUND_SFX_IntroThud = "SFX_Intro_Thud";
        public static string SOUND_SFX_IntroThud2 = "SFX_Intro_Thud2";
        public static string SOUND_SFX_VO_Choose = "SFX_VO_Choose_4";
        public static string SOUND_SFX_IntroBeep = "SFX_Intro_Beep";
        public static string SOUND_SFX_IntroElevatorBGM = "SFX_Intro_ElevatorBGM";
        /// <summary>
        /// The eight tile-match names run from 0 to 7, and each value suffix equals its field
        /// suffix. An index n in that range therefore selects SFX_Match_n, while 8 has no entry.
        /// </summary>
        public static string SOUND_SFX_TileMatch_0 = "SFX_Match_0";
        public static string SOUND_SFX_TileMatch_1 = "SFX_Match_1";
        public static string SOUND_SFX_TileMatch_2 = "SFX_Match_2";
        public static string SOUND_SFX_TileMatch_3 = "SFX_Match_3";
        public static string SOUND_SFX_TileMatch_4 = "SFX_Match_4";
        public static string SOUND_SFX_TileMatch_5 = "SFX_Match_5";
        public static string SOUND_SFX_TileMatch_6 = "SFX_Match_6";
        public static string SOUND_SFX_TileMatch_7 = "SFX_Match_7";
        public static string SOUND_SFX_Lose_Wilhelmscream = "SFX_Lose_Wilhelmscream";
        public static string SOUND_SFX_OoglyThud = "SFX_OoglyThud";
        /// <summary>
        /// This general skill-ready clip is separate from the per-hero Skill_Ready clips under
        /// Channel2.
        /// </summary>
        public static string SOUND_SFX_SpecialSkillReady = "SFX_Skill_Ready";
        /// <summary>
        /// Tile_Swap maps to a clip named SFX_Swipe rather than one containing Swap.
        /// </summary>
        public static string SOUND_SFX_Tile_Swap = "SFX_Swipe";
        /// <summary>
        /// The power-tile numbers do not match the clips: PowerTile_1 gives SFX_Match_Power_3 and
        /// PowerTile_2 gives SFX_Match_Power_4.
        /// </summary>
        public static string SOUND_SFX_PowerTile_1 = "SFX_Match_Power_3";
        public static string SOUND_SFX_PowerTile_2 = "SFX_Match_Power_4";
        /// <summary>
        /// Holds the same value as SFX_Teleport further down, so both fields name one clip until
        /// one of them is reassigned.
        /// </summary>
        public static string SOUND_SFX_Hero_Spawn = "SFX_Teleport1";
        public static string SOUND_SFX_Tower_Destroy = "SFX_Tower_Destroy";
        /// <summary>
        /// Chest rewards run from 1 to 9 with no 0 entry, and the values drop the underscore, so
        /// Chest_Reward_3 gives SFX_ChestReward3.
        /// </summary>
        public static string SOUND_SFX_Chest_Reward_1 = "SFX_ChestReward1";
        public static string SOUND_SFX_Chest_Reward_2 = "SFX_ChestReward2";
        public static string SOUND_SFX_Chest_Reward_3 = "SFX_ChestReward3";
        public static string SOUND_SFX_Chest_Reward_4 = "SFX_ChestReward4";
        public static string SOUND_SFX_Chest_Reward_5 = "SFX_ChestReward5";
        public static string SOUND_SFX_Chest_Reward_6 = "SFX_ChestReward6";
        public static string SOUND_SFX_Chest_Reward_7 = "SFX_ChestReward7";
        public static string SOUND_SFX_Chest_Reward_8 = "SFX_ChestReward8";
        public static string SOUND_SFX_Chest_Reward_9 = "SFX_ChestReward9";
        public static string SOUND_SFX_Tile_Clear = "SFX_Tile_Clear";
        public static string SOUND_SFX_Tile_Move = "SFX_Tile_Move";
        //Channel2
        public static string SOUND_SFX_Beluga_Shoot_1 = "SFX_Beluga_Shoot";
        public static string SOUND_SFX_Beluga_Shoot_Impact = "SFX_Beluga_Shoot_Impact";
        public static string SOUND_SFX_Beluga_Skill_Attack_1 = "SFX_Beluga_Skill_Attack";
        public static string SOUND_SFX_Beluga_Skill_Ready = "SFX_Beluga_Skill_Ready";
        public static string SOUND_SFX_Beluga_Skill_Support_GetHit = "SFX_Beluga_Skill_Support_GetHit";
        /// <summary>
        /// Support_End and Support_Start map to values with no underscore before End or Start, and
        /// their order is the reverse of Wombat's below.
        /// </summary>
        public static string SOUND_SFX_Beluga_Skill_Support_End = "SFX_Beluga_Skill_SupportEnd";
        public static string SOUND_SFX_Beluga_Skill_Support_Start = "SFX_Beluga_Skill_SupportStart";
        public static string SOUND_SFX_Elephant_Shoot1 = "SFX_Elephant_Shoot";
        public static string SOUND_SFX_Elephant_Skill_Attack = "SFX_Elephant_Skill_Attack";
        public static string SOUND_SFX_Elephant_Skill_Ready = "SFX_Elephant_Skill_Ready";
        public static string SOUND_SFX_Elephant_Skill_Support = "SFX_Elephant_Skill_Support";
        /// <summary>
        /// Transform maps to TransformEnd and Shout maps to TransformStart, so the field names do
        /// not show the End/Start split in the values.
        /// </summary>
        public static string SOUND_SFX_Elephant_Support_Transform = "SFX_Elephant_Skill_Support_TransformEnd";
        public static string SOUND_SFX_Elephant_Support_Shout = "SFX_Elephant_Skill_Support_TransformStart";
        /// <summary>
        /// SOUND_SFX_Heal names no hero, but its value is the Horsie heal clip.
        /// </summary>
        public static string SOUND_SFX_Heal = "SFX_Horsie_Heal";
        public static string SOUND_SFX_Horsie_Shoot = "SFX_Horsie_Shoot";
        /// <summary>
        /// Offense in a field name maps to Attack in the value; the same holds for the Larva,
        /// Platypus and Squarrel Offense fields.
        /// </summary>
        public static string SOUND_SFX_Horsie_Skill_Offense = "SFX_Horsie_Skill_Attack";
        public static string SOUND_SFX_Horsie_Skill_Ready = "SFX_Horsie_Skill_Ready";
        public static string SOUND_SFX_Horsie_Skill_Support = "SFX_Horsie_Skill_Support";
        public static string SOUND_SFX_Larva_Shoot = "SFX_Larva_Shoot";
        /// <summary>
        /// Unlike the other Offense fields, the Larva value carries a _1 suffix.
        /// </summary>
        public static string SOUND_SFX_Larva_Skill_Offense = "SFX_Larva_Skill_Attack_1";
        public static string SOUND_SFX_Larva_Skill_Ready = "SFX_Larva_Skill_Ready";
        public static string SOUND_SFX_Larva_Skill_Support_Drop = "SFX_Larva_Skill_Support_Drop";
        public static string SOUND_SFX_Larva_Skill_Support_Trap = "SFX_Larva_Skill_Support_Trap";
        public static string SOUND_SFX_Larva_Transform = "SFX_Larva_Transform";
        /// <summary>
        /// The value has an Auto_ prefix that the field lacks.
        /// </summary>
        public static string SOUND_SFX_Larva_Impact = "SFX_Auto_Larva_Impact";
        public static string SOUND_SFX_Monkey_Skill_Attack_Impact = "SFX_Monkey_Skill_Attack_Impact";
        /// <summary>
        /// PreImpact maps to a Monkey support clip with a _new suffix, not to an attack clip.
        /// </summary>
        public static string SOUND_SFX_Monkey_Skill_Attack_PreImpact = "SFX_Monkey_Skill_Support_new";
        public static string SOUND_SFX_Monkey_Skill_Attack_Throw = "SFX_Monkey_Skill_Attack_Throw";
        public static string SOUND_SFX_Monkey_Skill_Ready = "SFX_Monkey_Skill_Ready";
        public static string SOUND_SFX_Monkey_Skill_Support = "SFX_Monkey_Skill_Support";
        public static string SOUND_SFX_Monkey_Skill_Support_Break = "SFX_Monkey_Skill_Support_Break";
        public static string SOUND_SFX_Monkey_Skill_Support_GetHit = "SFX_Monkey_Skill_Support_GetHit";
        public static string SOUND_SFX_Penguin_Shoot = "SFX_Penguin_Shoot";
        public static string SOUND_SFX_Penguin_Impact = "SFX_Penguin_Shoot_Impact";
        public static string SOUND_SFX_Penguin_Skill_Ready = "SFX_Penguin_Skill_Ready";
        public static string SOUND_SFX_Penguin_Skill_Support = "SFX_Penguin_Skill_Support";
        public static string SOUND_SFX_Penguin_Transform = "SFX_Penguin_Transform";
        public static string SOUND_SFX_Platypus_Shoot = "SFX_Platypus_Shoot";
        public static string SOUND_SFX_Platypus_Skill_Offense = "SFX_Platypus_Skill_Attack";
        public static string SOUND_SFX_Platypus_Skill_Ready = "SFX_Platypus_Skill_Ready";
        public static string SOUND_SFX_Platypus_Skill_Support = "SFX_Platypus_Skill_Support";
        /// <summary>
        /// The PonyTale fields use the shorter Pony in their values, except Skill_Ready, whose
        /// value uses Ponytale.
        /// </summary>
        public static string SOUND_SFX_PonyTale_Shoot = "SFX_Pony_Shoot";
        public static string SOUND_SFX_PonyTale_Skill_AttackSpecial = "SFX_Pony_Skill_Attack";
        public static string SOUND_SFX_PonyTale_Skill_Support = "SFX_Pony_Skill_Support";
        public static string SOUND_SFX_Ponytale_Skill_Ready = "SFX_Ponytale_Skill_Ready";
        /// <summary>
        /// Normal_Attack maps to the Squarrel shoot clip, and Support_Squirrels further down maps
        /// to the plain support clip.
        /// </summary>
        public static string SOUND_SFX_Squarrel_Normal_Attack = "SFX_Squarrel_Shoot";
        public static string SOUND_SFX_Squarrel_Shoot_Impact = "SFX_Squarrel_Shoot_Impact";
        public static string SOUND_SFX_Squarrel_Skill_Offense = "SFX_Squarrel_Skill_Attack";
        public static string SOUND_SFX_Squarrel_Skill_Attack_Impact = "SFX_Squarrel_Skill_Attack_Impact";
        public static string SOUND_SFX_Squarrel_Skill_Ready = "SFX_Squarrel_Skill_Ready";
        public static string SOUND_SFX_Squarrel_Skill_Support_Squirrels = "SFX_Squarrel_Skill_Support";
        public static string SOUND_SFX_Strange_Shoot = "SFX_Strange_Shoot";
        public static string SOUND_SFX_Strange_Skill_Attack = "SFX_Strange_Skill_Attack_1";
        public static string SOUND_SFX_Strange_Skill_Ready = "SFX_Strange_Skill_Ready";
        public static string SOUND_SFX_Strange_Skill_Support = "SFX_Strange_Skill_Support";
        public static string SOUND_SFX_Wombat_Shoot = "SFX_Wombat_Shoot";
        public static string SOUND_SFX_Wombat_Shoot_Impact = "SFX_Wombat_Shoot_Impact";
        /// <summary>
        /// Offense_Target maps to the plain Wombat attack clip; the value has no Target part.
        /// </summary>
        public static string SOUND_SFX_Wombat_Skill_Offense_Target = "SFX_Wombat_Skill_Attack";
        public static string SOUND_SFX_Wombat_Skill_Attack_Impact = "SFX_Wombat_Skill_Attack_Impact";
        public static string SOUND_SFX_Wombat_Skill_Ready = "SFX_Wombat_Skill_Ready";
        public static string SOUND_SFX_Wombat_Skill_Support_GetHit = "SFX_Wombat_Skill_Support_GetHit";
        public static string SOUND_SFX_Wombat_Skill_SupportEnd = "SFX_Wombat_Skill_SupportEnd";
        /// <summary>
        /// Skill_Support maps to SupportStart and pairs with SupportEnd above.
        /// </summary>
        public static string SOUND_SFX_Wombat_Skill_Support = "SFX_Wombat_Skill_SupportStart";
        /// <summary>
        /// Both the Cat fields and the PsychicCat fields use values beginning SFX_Cat, except the
        /// AttackSpecial_Channel entry.
        /// </summary>
        public static string SOUND_SFX_Cat_Shoot = "SFX_Cat_Shoot_1"; 
        public static string SOUND_SFX_Cat_Shoot_Impact = "SFX_Cat_Shoot_Impact";
        public static string SOUND_SFX_PsychicCat_AttackSpecial_Channel = "ChannelTest";
        public static string SOUND_SFX_PsychicCat_AttackSpecial_Impact = "SFX_Cat_Skill_Attack_Impact_1";
        public static string SOUND_SFX_PsychicCat_AttackSpecial_Portal = "SFX_Cat_Skill_Attack_Portal";
        public static string SOUND_SFX_Cat_Skill_Ready = "SFX_Cat_Skill_Ready";
        public static string SOUND_SFX_Cat_Skill_Support = "SFX_Cat_Skill_Support_1";
        /// <summary>
        /// These two lightning clips are distinct and differ only by the Clear part.
        /// </summary>
        public static string SOUND_SFX_Tile_Lightning = "SFX_Tile_Lightning";
        public static string SOUND_SFX_TileClear_Lightning = "SFX_TileClear_Lightning";
        /// <summary>
        /// SOUND_SFX_Win maps to a Prewin clip, while SOUND_SFX_Lose keeps its own name in the
        /// value.
        /// </summary>
        public static string SOUND_SFX_Win = "SFX_Prewin_1";
        public static string SOUND_SFX_Lose = "SFX_Lose";

        /// <summary>
        /// The item fields drop the SOUND_ prefix, and each equals its value except
        /// Replicator_HeroPlace, which maps to SFX_Item_Replicator.
        /// </summary>
        public static string SFX_Item_CallingCard_Shoot = "SFX_Item_CallingCard_Shoot";
        public static string SFX_Item_Claw_Grab = "SFX_Item_Claw_Grab";
        public static string SFX_Item_Claw_Move = "SFX_Item_Claw_Move";
        public static string SFX_Item_Claw_Place = "SFX_Item_Claw_Place";
        public static string SFX_Item_Energybar = "SFX_Item_Energybar";
        public static string SFX_Item_Flashbang = "SFX_Item_Flashbang";
        public static string SFX_Item_Honeycomb = "SFX_Item_Honeycomb";
        public static string SFX_Item_Honeycomb_Break = "SFX_Item_Honeycomb_Break";
        public static string SFX_Item_JollyBomb = "SFX_Item_JollyBomb";
        public static string SFX_Item_MagicCube = "SFX_Item_MagicCube";
        public static string SFX_Item_Ooglitar = "SFX_Item_Ooglitar";
        public static string SFX_Item_OoglyStatue = "SFX_Item_OoglyStatue";
        public static string SFX_Item_OoglyStatue_Impact = "SFX_Item_OoglyStatue_Impact";
        public static string SFX_Item_Replicator_HeroPlace =  "SFX_Item_Replicator";
        public static string SFX_Item_Skunk = "SFX_Item_Skunk";
        public static string SFX_Item_Undying_Aura = "SFX_Item_Undying_Aura";
        public static string SFX_Item_Undying_Impact = "SFX_Item_Undying_Impact";
        
        public static string  SFX_SwitchPanel = "SFX_SwitchPanel";
        /// <summary>
        /// SwitchPanel equals its value, but Catchup_Lightning adds a _1 suffix.
        /// </summary>
        public static string  SFX_Catchup_Lightning = "SFX_Catchup_Lightning_1";

        /// <summary>
        /// Each field holds its own reference, so reassigning this field or SOUND_SFX_Hero_Spawn
        /// leaves the other unchanged.
        /// </summary>
        public static string SFX_Teleport = "SFX_Teleport1";
        public static string SFX_Death = "SFX_Death";
        public static string SFX_BattleOver = "SFX_BattleOver";
        
        public static string SFX_Victory_HP = "SFX_Victory_HP";
        public static string SFX_SplashIntro = "SFX_SplashIntro";
    }
}
