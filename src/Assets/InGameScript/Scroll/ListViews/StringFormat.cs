/// <summary>
/// Composite format strings for UI text, filled in string.Format style, where {n} is the nth
/// argument and an optional :spec after it formats that argument. Many of them wrap arguments in
/// Unity rich-text tags such as &lt;color&gt; and &lt;size&gt;. Where a tag reads
/// &lt;color=#{n}&gt;, the caller passes the hex color digits without the leading '#'. The class
/// holds only const fields, so each value is copied into the calling code when it is built, and
/// callers must be rebuilt after a change.
/// </summary>
public class StringFormat {
    /// <summary>
    /// N0 groups thousands and rounds away the decimals: 1234567.8 gives "1,234,568" under an en-US
    /// culture. The separator follows the current culture.
    /// </summary>
    public const string COMMON_HUD = "{0:N0}";
    /// <summary>
    /// F2 always prints two decimals, so 12.5 gives "12.50%". The % sits outside the braces, so it
    /// is literal text and the caller passes a value already on a 0-100 scale.
    /// </summary>
    public const string COMMON_HUD_XP = "{0:F2}%";
    /// <summary>
    /// Same N0 grouping with a literal " K" appended. Nothing is divided by 1000 here, so the
    /// caller passes an already scaled value.
    /// </summary>
    public const string COMMON_HUD_GUILD = "{0:N0} K";

    public const string COMMON_PERCENT = "{0}%";
    public const string COMMON_PERCENT_F1 = "{0:F1}%";
    public const string COMMON_PERCENT_PLUS = "+{0}%";
    /// <summary>
    /// {0} is the color digits and {1} the value: ("00ff00", 30) gives
    /// "&lt;color=#00ff00&gt;30%&lt;/color&gt;".
    /// </summary>
    public const string COMMON_PERCENT_COLOR = "<color=#{0}>{1}%</color>";
    public const string COMMON_PERCENT_COLOR_PLUS = "<color=#{0}>+{1}%</color>";

    public const string COMMON_CURRENT_MAX = "{0} / {1}";
    /// <summary>
    /// Only the current value {0} is colored and the max {1} stays plain: (3, 5) gives
    /// "&lt;color=#ff0054&gt;3&lt;/color&gt; / 5".
    /// </summary>
    public const string COMMON_CURRENT_MAX_LACK = "<color=#ff0054>{0}</color> / {1}";
    /// <summary>
    /// {0} stays plain, while " / {1}" is both colored and shrunk to size 24.
    /// </summary>
    public const string COMMON_CURRENT_MAX_COLOR = "{0} <color=#ff6000><size=24>/ {1}</size></color>";
    /// <summary>
    /// The color is argument {1} and the max is {2}. The spaces inside the tag pad the max.
    /// </summary>
    public const string COMMON_CURRENT_MAX_COLOR2 = "{0} / <color=#{1}> {2} </color>";

    /// <summary>
    /// There are no spaces: (3, 10, 30) gives "3/10(30%)".
    /// </summary>
    public const string COMMON_CURRENT_MAX_PERCENT = "{0}/{1}({2}%)";

    public const string COMMON_NAME_COLOR = "<color=#{0}>{1}</color>";

    public const string COMMON_NAME_NUMBER_PLUS = "{0} +{1}";
    public const string COMMON_NAME_NUMBER_MULTIPLY = "{0} x{1}";
    public const string COMMON_NAME_VALUE_COLOR = "{0} <color=#{1}>{2}</color>";

    /// <summary>
    /// 00 pads each part to at least two digits: (5, 7) gives "05 : 07". Values of 100 or more
    /// print in full.
    /// </summary>
    public const string COMMON_REMAIN_TIME = "{0:00} : {1:00}";

    public const string COMMON_COLON = "{0} : {1}";
    public const string COMMON_COLON_COLOR = "{0} : <color=cyan>{1}</color>";
    public const string COMMON_COMMA = "{0}, {1}";
    public const string COMMON_STRING_02 = "{0}{1}";
    /// <summary>
    /// The \" escapes put literal double quotes around the argument.
    /// </summary>
    public const string COMMON_QUOTE = "\"{0}\"";
    public const string COMMON_PARENTHESES = "{0}({1})";
    public const string COMMON_PARENTHESES_SPACE = "{0} ({1})";

    public const string COMMON_SPACE = "{0} {1}";
    /// <summary>
    /// \n breaks the line between the two arguments. The 2-variant below leaves a blank line
    /// between them.
    /// </summary>
    public const string COMMON_MULTILINE = "{0}\n{1}";
    public const string COMMON_MULTILINE2 = "{0}\n\n{1}";
    public const string COMMON_MULTILINE_PLUS = "{0}\n+{1}";
    /// <summary>
    /// The argument order differs from COMMON_NAME_COLOR: {2} is the color digits and {1} is the
    /// colored text on the second line.
    /// </summary>
    public const string COMMON_MULTILINE_COLOR = "{0}\n<color=#{2}>{1}</color>";
    public const string COMMON_MULTILINE_PARENTHESES = "{0}\n({1})";
    public const string COMMON_PERCENT_PARENTHESIS = "({0}%)";
    public const string COMMON_NAME_CURRENT_MAX = "{0} {1} / {2}";

    /// <summary>
    /// These three build identifiers rather than display text, by adding a fixed prefix or an
    /// underscore to {0}.
    /// </summary>
    public const string COMMON_ICON_PREFIX = "ICON_{0}";
    public const string COMMON_UNDERLINE_PREFIX = "{0}_";
    public const string COMMON_UNDERLINE_POSTFIX = "_{0}";

    public const string COMMON_RANGE = "{0}~{1}";
    public const string COMMON_RANGE2 = "{0} ~ {1}";
    public const string COMMON_DASH = "{0}-{1}";

    /// <summary>
    /// Two spaces separate the name from the colored value.
    /// </summary>
    public const string SUMMON_STAT_DESC = "{0}  <color=#ff7700>{1}</color>";
    public const string ITEM_DESC_STAT = "{0} <color=cyan>+{1}</color>";
    public const string ITEM_DESC_STAT2 = "{0} <color=#ffcc00ff>+{1}</color>";

    public const string NUMBER_PLUS = "+ {0}";
    public const string NUMBER_MINUS = "- {0}";
    public const string NUMBER_MULTIPLY = "x {0}";

    public const string NUMBER_PLUS_S = "+{0}";
    public const string NUMBER_MULTIPLY_S = "x{0}";

    public const string NUMBER_BRACKET_PLUS = "(+{0})";
    public const string NUMBER_BRACKET_MINUS = "(-{0})";

    /// <summary>
    /// In G1, {1} colors the "({2} / {3})" progress. The OTHER variant also colors the text, so the
    /// progress moves to {3} and {4}.
    /// </summary>
    public const string QUEST_TOOLTIP_OBJ_G1 = "{0}  <color=#{1}>({2} / {3})</color>";
    public const string QUEST_TOOLTIP_OBJ_OTHER = "<color=#{0}>{1}</color>  <color=#{2}>({3} / {4})</color>";

    public const string QUEST_TOOLTIP_OBJ_STAGE_G1 = "{0}  <color=#{1}>{2}</color>";
    public const string QUEST_TOOLTIP_OBJ_STAGE_OTHER = "<color=#{0}>{1}</color>  <color=#{2}>{3}</color>";

    public const string QUEST_POPUP_CURRENT_OBJECT = "({0}/{1})";
    public const string ACHIEVEMENT_ITEM_DESC = "<color=#{0}> ({1} / {2}) </color>";

    /// <summary>
    /// {0} and {1} are joined with no space and followed by the increase in parentheses: ("Lv", 3,
    /// 1) gives "Lv3 (+1)".
    /// </summary>
    public const string PLANT_UPGRADE_DELTA = "{0}{1} (+{2})";

    /// <summary>
    /// The argument is appended as is, so any zero padding must be applied by the caller
    /// beforehand.
    /// </summary>
    public const string GAME_SCENENAME = "Game{0}";
    public const string GAME_ANIM_NORMALSKILL = "NORMALSKILL{0}";
    public const string GAME_ANIM_SKILL = "SKILL{0}";

    /// <summary>
    /// The leading newline puts the rate on its own line. 0.# keeps at most one decimal and drops a
    /// trailing zero: 12.34 gives "\n(12.3%)" and 12.0 gives "\n(12%)".
    /// </summary>
    public const string GAME_STATISTICS_RATE = "\n({0:0.#}%)";

    /// <summary>
    /// Pads to two digits: 7 gives "07".
    /// </summary>
    public const string GAME_ARENA_SCORE_RESULT = "{0:00}";

    public const string GAME_AREA_NAME = "{0}.{1}";

    public const string INSCRIPTION_NAME_LV = "{0} {1}";
    /// <summary>
    /// Four-argument block: colored headers {0} and {2}, each followed by its body ({1}, {3}), with
    /// a blank line between the two pairs.
    /// </summary>
    public const string NPC_INSCRIPTION_ALL_STAT = "<color=#AAE6E6FF>{0}</color>\n{1}\n\n<color=#AAE6E6FF>{2}</color>\n{3}";
    public const string NPC_INSCRIPTION_MAIN_STAT = "<color=#00ff8aff>{0}</color> +{1}";
    /// <summary>
    /// Ends with a newline so that repeated entries can be concatenated one per line.
    /// </summary>
    public const string NPC_INSCRIPTION_SUB_STAT = "<color=#ffcc00ff>{0}</color> +{1}\n";
    public const string NPC_INSCRIPTION_LEVEL_UP_STAT = "{0}\n<color=#00ff8aff>(+{1})</color>";

    public const string CORE_CURRENT_MAX_COUNT_NORMAL = "<color=#0bff9bff>{0}</color> / {1}";
    public const string CORE_CURRENT_MAX_COUNT_OVER = "<color=#E42857FF>{0}</color> / {1}";

    public const string CORE_RANK = "{0} {1}";

    public const string VERSION_TITLE = "v {0} ({1})";

    /// <summary>
    /// A query string appended to the base address in {0}. The MCC variant puts {2} and {3} between
    /// the id and {4*}, while the other takes only the id and {2}. Arguments are inserted raw, so
    /// callers must escape any reserved URL characters themselves.
    /// </summary>
    public const string CDS_URL_MCC = "{0}?searchgid={1}&searchmcc={2}&searchmnc={3}&searchlge={4}";
    public const string CDS_URL_NON_MCC = "{0}?searchgid={1}&searchlge={2}";

    /// <summary>
    /// These only add a scheme: {0} is a host, and the second form also takes a port in {1}.
    /// </summary>
    public const string HTTP_URL = "http://{0}";
    public const string HTTP_URL_PORT = "ws://{0}:{1}";

    public const string HERO_SELECT_ROLE_PANEL_NAME_FORMAT = "{0} <color=#D3FFFAFF><size=30>({1})</size></color>";

    public const string HERO_ENCHANT_NOTICE_TIME_FORMAT = "<size=24><color=#AAE6E6FF> {0}</color></size>";
    /// <summary>
    /// {0} and {1} share the size-30 block on two lines, and {2} follows at the default size.
    /// </summary>
    public const string HERO_SKILL_DESC = "<size=30>{0}\n{1}</size>\n{2}";

    public const string BASE_EXP_TOOLTIP_FORMAT = "<color=#ff9900><size=40>{0} {1}</size></color>\n{2}\n{3}";

    /// <summary>
    /// The plus and multiply forms differ only in the operator. The FREE forms color two words ({1}
    /// {2}) and move the amount to {3}.
    /// </summary>
    public const string PURCHASE_DETAIL_ITEM_PLUS_FORMAT = "<color=#{0}>{1}</color> +{2}";
    public const string PURCHASE_DETAIL_ITEM_MULTIPLY_FORMAT = "<color=#{0}>{1}</color> x{2}";
    public const string PURCHASE_DETAIL_FREE_ITEM_PLUS_FORMAT = "<color=#{0}>{1} {2}</color> +{3}";
    public const string PURCHASE_DETAIL_FREE_ITEM_MULTIPLY_FORMAT = "<color=#{0}>{1} {2}</color> x{3}";

    /// <summary>
    /// Both unit constants produce identical text.
    /// </summary>
    public const string GUILD_RESOURCE_UNIT = "{0} K";
    public const string GUILD_UNIT_K = "{0} K";

    public const string BATTLE_TOWER_BROKEN = "<color=#E42857FF><size=35>{0}</size></color>";

    public const string TOOLTIP_POST_FORMAT = "<size=40>{0}</size>\n\n{1}";
    /// <summary>
    /// The color digits come first as {0}, and the title is {1}.
    /// </summary>
    public const string TOOLTIP_SKILL_FORMAT = "<color=#{0}><size=40>{1}</size></color>\n<color=#AAE6E6FF>{2}</color>\n{3}";
    public const string TOOLTIP_EQUIP_FORMAT = "<size=40>{0}</size>\n<color=#{1}>{2}</color>\n{3}";
    public const string TOOLTIP_HERO_FORMAT = "<size=40>{0}</size>\n{1}\n\n<color=#ff0054ff>{2}</color>\n{3}";
    public const string TOOLTIP_GIANT_FORMAT = "<size=40>{0}</size>\n{1}\n\n<color=#45B4FFFF>{2}</color>\n{3}";
    public const string TOOLTIP_TOWER_FORMAT = "<size=40>{0}</size>\n\n{1}";

    /// <summary>
    /// Six arguments: a title, two plain lines, a colored line, a blank line, then a second colored
    /// header and its body.
    /// </summary>
    public const string TOOLTIP_GUILD_BATTLE_GIANT_FORMAT = "<size=40>{0}</size>\n{1}\n{2}\n<color=#E42857FF>{3}</color>\n\n<color=#45B4FFFF>{4}</color>\n{5}";
    public const string TOOLTIP_GUILD_BATTLE_SELECTED_GIANT_FORMAT = "<size=40>{0}</size>\n{1} <color=#ffffff> x {2}</color>";
    public const string TOOLTIP_GUILD_BATTLE_TOWER_FORMAT = "<size=40>{0}</size>\n{1}\n\n{2}";

    /// <summary>
    /// The COMMA form leaves a trailing ", " for a following entry and the END form adds nothing,
    /// so "A" with COMMA followed by "B" with END gives "A, B".
    /// </summary>
    public const string TOOLTIP_AREA_NAME_COMMA = "{0}, ";
    public const string TOOLTIP_AREA_NAME_END = "{0}";


    public const string GUILD_BATTLE_SIZE_FORMAT = "<size=35>{0}</size>";
    public const string GUILD_BATTLE_SIZE_PLUS_FORMAT = "<size=35>+{0}</size>";

    /// <summary>
    /// A relative path: {0} is the file name without extension, and ".png" is appended.
    /// </summary>
    public const string FACE_FILE = "face/{0}.png";
}
