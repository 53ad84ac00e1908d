// The fixed texts of the system (filled in by the static constructor in gameSystem.cs).
public partial class gameSystem
{
	public static string[]		sftKeyTbl;			// soft key labels
	public static string[]		ask_str;			// yes / no choices
	public static string[]		ask_str2;
	public static string[]		esc_ask_str;
	public static string[]		map_str;
	public static string[]		mini_map_str;
	public static string[]		cgi_tbl;
	public static string[][]	opt_dat_str;
	public static string[]		help_head;
	public static short[]		rendou_tbl_L;
	public static short[]		rendou_tbl_R;
	public static short[]		bup003_ptn;
	public static string		deb_ver_str;
}
