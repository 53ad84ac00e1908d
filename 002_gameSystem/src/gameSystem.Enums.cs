/*
 * Gathers helpers and shared type definitions for gameSystem: a holder of KATAMUKI key state, a
 * list of downloaded file versions, string encryption, hex conversion, zlib compression, and the
 * enums, structs and delegates used by battle AI, actions, windows, menus, rewards and motions.
 * EncryptString and DecryptString are inverses that build a Rijndael cipher from the same static
 * key and IV tables, with UTF-8 and Base64 at the outer edges. ToHexString and FromHexString
 * round-trip bytes through lowercase hex. Compress and unpack push data through a ZlibStream in 64
 * KiB chunks. Between calls the helpers keep no state beyond their static tables and buffer size.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Ionic.Zlib;

public partial class gameSystem
	{
	//---------------------------------------------------------------------------
	// 傾きキー入力データ
	//---------------------------------------------------------------------------
	public class KATAMUKI_KEY
		{
		public gameSystem.KATAMUKI	_katamuki_key_pos;
		public gameSystem.KATAMUKI	_katamuki_key_pos_old;
		public gameSystem.KATAMUKI	_katamuki_key_move_spd;
		public Int64	_katamuki_key;
		public Int32	_key_asobix;
		public Int32	_key_asobiy;
		public Int16	base_degx;
		public Int16	base_degy;
		public Int16	base_degz;
		public Int16	nor_degx;
		public Int16	nor_degy;
		public Int16	nor_degz;
		public Int16	now_degx;
		public Int16	now_degy;
		public Int16	now_degz;
		public Int16	mv_degx;
		public Int16	mv_degy;
		public Int16	mv_degz;
		public Int16	spd_degx;
		public Int16	spd_degy;
		public Int16	spd_degz;
		public Int16	_katamuki_power_right_left;
		public Int16	_katamuki_power_up_down;

		/// <summary>
		/// Allocates the three KATAMUKI fields so they are non-null right after construction; every
		/// Int16 and integer field starts at zero.
		/// </summary>
		public KATAMUKI_KEY()
			{
			_katamuki_key_pos		= new gameSystem.KATAMUKI();
			_katamuki_key_pos_old	= new gameSystem.KATAMUKI();
			_katamuki_key_move_spd	= new gameSystem.KATAMUKI();
			}
		}	// class KATAMUKI_KEY

	//---------------------------------------------------------------------------
	// ダウンロードファイルバージョン
	//---------------------------------------------------------------------------
	public class DOWNLOAD_FILE_VER
		{
		/// <summary>
		/// An ArrayList stores its elements as object, so readers must cast each entry; the list
		/// starts empty.
		/// </summary>
		public ArrayList file_ver_now;

		public DOWNLOAD_FILE_VER()
			{
			file_ver_now = new ArrayList();
			}

		~DOWNLOAD_FILE_VER()
			{
			file_ver_now = null;
			}
		}	// class DOWNLOAD_FILE_VER

	//---------------------------------------------------------------------------
	// 文字列暗号化
	//---------------------------------------------------------------------------
	public static class Encryption
		{
		// 鍵データ（プレースホルダ）
		private static Byte[] iv_tbl = new Byte[]
			{
			0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
			0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
			};
		/// <summary>
		/// Holds 32 bytes, matching the 256-bit default key size of RijndaelManaged, while iv_tbl
		/// holds 16 bytes for the 128-bit default block size; GenerateKeyFromPassword copies only
		/// the first KeySize/8 and BlockSize/8 entries.
		/// </summary>
		private static Byte[] key_tbl = new Byte[]
			{
			0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
			0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
			0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
			0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
			};

		/// <summary>
		/// Encodes the string as UTF-8, encrypts it with the table key and IV, and returns Base64.
		/// The key and IV are the same on each call, so DecryptString can reverse the result
		/// without any IV being stored beside it, and equal inputs give equal outputs.
		/// </summary>
		public static String EncryptString( String sourceString )
			{
			RijndaelManaged rijndael = new RijndaelManaged();
			Byte[] key, iv;

			// A fresh RijndaelManaged reports KeySize 256 and BlockSize 128, so this yields a
			// 32-byte key and a 16-byte IV.
			GenerateKeyFromPassword( rijndael.KeySize, out key, rijndael.BlockSize, out iv );
			rijndael.Key	= key;
			rijndael.IV		= iv;

			Byte[] src = Encoding.UTF8.GetBytes( sourceString );
			ICryptoTransform encryptor = rijndael.CreateEncryptor();
			// The default PKCS7 padding rounds the output up to a whole 16-byte block: "abc" (3
			// bytes) becomes 16 bytes and 24 Base64 characters, and a 20-byte input becomes 32
			// bytes and 44 characters.
			Byte[] dst = encryptor.TransformFinalBlock( src, 0, src.Length );
			encryptor.Dispose();

			return Convert.ToBase64String( dst );
			}

		/// <summary>
		/// Reverses EncryptString with the same table key and IV. Input that is not valid Base64
		/// makes FromBase64String throw FormatException, and ciphertext whose padding does not
		/// check out makes TransformFinalBlock throw CryptographicException.
		/// </summary>
		public static String DecryptString( String sourceString )
			{
			RijndaelManaged rijndael = new RijndaelManaged();
			Byte[] key, iv;

			GenerateKeyFromPassword( rijndael.KeySize, out key, rijndael.BlockSize, out iv );
			rijndael.Key	= key;
			rijndael.IV		= iv;

			Byte[] src = Convert.FromBase64String( sourceString );
			ICryptoTransform decryptor = rijndael.CreateDecryptor();
			Byte[] dst = decryptor.TransformFinalBlock( src, 0, src.Length );
			decryptor.Dispose();

			return Encoding.UTF8.GetString( dst );
			}

		/// <summary>
		/// Takes no password: it copies the first keySize/8 bytes of key_tbl and the first
		/// blockSize/8 bytes of iv_tbl into new arrays. With the defaults, 256/8 = 32 and 128/8 =
		/// 16, exactly the table lengths. A larger size would read past the tables and throw
		/// IndexOutOfRangeException.
		/// </summary>
		private static void GenerateKeyFromPassword( Int32 keySize, out Byte[] key, Int32 blockSize, out Byte[] iv )
			{
			// New arrays are built on each call, so the static tables themselves are never handed
			// to the cipher.
			key	= new Byte[ keySize / 8 ];
			iv	= new Byte[ blockSize / 8 ];

			for ( Int32 i=0; i<keySize / 8; ++i )
				{
				key[ i ] = key_tbl[ i ];
				}
			for ( Int32 i=0; i<blockSize / 8; ++i )
				{
				iv[ i ] = iv_tbl[ i ];
				}
			}
		}	// class Encryption

	//---------------------------------------------------------------------------
	// バイト列・16進文字列変換
	//---------------------------------------------------------------------------
	public class BytesConvert
		{
		/// <summary>
		/// Writes two lowercase hex digits per byte: {0x0A, 0xFF} gives "0aff". An empty array
		/// gives an empty string, and a null array throws when Length is read.
		/// </summary>
		public static String ToHexString( Byte[] bytes )
			{
			StringBuilder sb = new StringBuilder( bytes.Length * 2 );

			foreach ( Byte b in bytes )
				{
				// Convert.ToString(b, 16) gives a single digit for values below 16, so a leading
				// '0' keeps every byte two characters wide. Without it, FromHexString could not
				// split the text back into bytes.
				if ( b < 16 )
					{
					sb.Append( '0' );
					}
				sb.Append( Convert.ToString( b, 16 ) );
				}

			return sb.ToString();
			}

		/// <summary>
		/// Reads the text two characters at a time: "0aff" gives {10, 255}. With an odd length, the
		/// last character is dropped by the integer division ("0af" gives {10}). A pair that is not
		/// hex throws FormatException. Upper- and lowercase digits are both accepted.
		/// </summary>
		public static Byte[] FromHexString( String str )
			{
			Int32 length = str.Length / 2;
			Byte[] bytes = new Byte[ length ];
			Int32 pos = 0;

			for ( Int32 i=0; i<length; ++i )
				{
				bytes[ i ] = Convert.ToByte( str.Substring( pos, 2 ), 16 );
				pos += 2;
				}

			return bytes;
			}
		}	// class BytesConvert

	//---------------------------------------------------------------------------
	// zlib 圧縮・展開
	//---------------------------------------------------------------------------
	public class ZlibCompression
		{
		/// <summary>
		/// Chunk size for Compress and unpack: 150000 input bytes are fed as writes of 65536, 65536
		/// and 18928 bytes.
		/// </summary>
		private static Int32 WORKING_BUFFER_SIZE = 65536;

		private static MemoryStream ByteToMemoryStream( Byte[] data )
			{
			return new MemoryStream( data );
			}

		private static MemoryStream StringToMemoryStream( String s )
			{
			Byte[] bytes = Encoding.UTF8.GetBytes( s );
			return new MemoryStream( bytes );
			}

		private static String MemoryStreamToString( MemoryStream ms )
			{
			Byte[] bytes = ms.ToArray();
			return Encoding.UTF8.GetString( bytes );
			}

		/// <summary>
		/// Copies src into dest one buffer at a time until Read returns 0, then flushes dest. The
		/// buffer length comes from SYS_KEY_BUTTON_MOVE_END.
		/// </summary>
		private static void CopyStream( Stream src, Stream dest )
			{
			Byte[] buffer = new Byte[ SYS_KEY_BUTTON_MOVE_END ];
			Int32 len = src.Read( buffer, 0, buffer.Length );

			while ( len > 0 )
				{
				dest.Write( buffer, 0, len );
				len = src.Read( buffer, 0, buffer.Length );
				}
			dest.Flush();
			}

		/// <summary>
		/// Feeds data through a compressing ZlibStream that writes into a MemoryStream, then
		/// returns that stream's bytes. An empty array still yields the zlib header and trailer.
		/// </summary>
		public static Byte[] Compress( Byte[] data )
			{
			Byte[] ret = null;

			using ( Stream input = ByteToMemoryStream( data ) )
				{
				using ( MemoryStream output = new MemoryStream() )
					{
					// Disposing the ZlibStream at the end of this block writes the final
					// compressed block. The compressed bytes are only complete after that, so
					// output is read below, outside this block.
					using ( Stream zlib = new ZlibStream( output, CompressionMode.Compress, CompressionLevel.BestSpeed ) )
						{
						Byte[] buffer = new Byte[ WORKING_BUFFER_SIZE ];
						Int32 len;

						while ( ( len = input.Read( buffer, 0, buffer.Length ) ) != 0 )
							{
							zlib.Write( buffer, 0, len );
							}
						}
					// MemoryStream.ToArray still returns the contents after the wrapping
					// ZlibStream has closed the stream.
					ret = output.ToArray();
					output.Close();
					}
				input.Close();
				}

			return ret;
			}

		/// <summary>
		/// Mirrors Compress, but the ZlibStream runs in Decompress mode: compressed bytes written
		/// into it come out inflated in output, so the input should be data that Compress produced.
		/// </summary>
		public static Byte[] unpack( Byte[] data )
			{
			Byte[] ret = null;

			using ( Stream input = ByteToMemoryStream( data ) )
				{
				using ( MemoryStream output = new MemoryStream() )
					{
					// In Decompress mode, writes to this stream are inflated, and disposing it
					// flushes the last inflated bytes into output before ToArray runs.
					using ( Stream zlib = new ZlibStream( output, CompressionMode.Decompress, CompressionLevel.BestSpeed ) )
						{
						Byte[] buffer = new Byte[ WORKING_BUFFER_SIZE ];
						Int32 len;

						while ( ( len = input.Read( buffer, 0, buffer.Length ) ) != 0 )
							{
							zlib.Write( buffer, 0, len );
							}
						}
					ret = output.ToArray();
					output.Close();
					}
				input.Close();
				}

			return ret;
			}
		}	// class ZlibCompression

	//---------------------------------------------------------------------------
	// AI
	//---------------------------------------------------------------------------
	public enum AIAction : int
		{
		Normal	= 0,
		Free1	= 1,
		Free2	= 2,
		Free3	= 3,
		Free4	= 4,
		Free5	= 5,
		Free6	= 6,
		Free7	= 7,
		Free8	= 8,
		Free9	= 9,
		Free10	= 10,
		Escape	= 11,
		}

	/// <summary>
	/// The loop markers pair up by number: LoopStartN is 2N and LoopEndN is 2N+1, e.g. LoopStart2 =
	/// 4 and LoopEnd2 = 5.
	/// </summary>
	public enum AIBranch : int
		{
		None		= 0,
		Fixed		= 1,
		LoopStart1	= 2,
		LoopEnd1	= 3,
		LoopStart2	= 4,
		LoopEnd2	= 5,
		LoopStart3	= 6,
		LoopEnd3	= 7,
		JumpID		= 8,
		}

	public enum AICondition1 : int
		{
		None				= 0,
		/// <summary>
		/// Values 1 to 6 follow the MagickAttr order, each one higher than its MagickAttr value:
		/// MagickAttr.Fire (1) sits at OnAttrFire (2). Values 7 to 12 repeat the same order.
		/// </summary>
		OnAttrNothing		= 1,
		OnAttrFire			= 2,
		OnAttrWater			= 3,
		OnAttrWind			= 4,
		OnAttrLight			= 5,
		OnAttrDark			= 6,
		OnAttrNotNothing	= 7,
		OnANotttrFire		= 8,
		OnANotttrWater		= 9,
		OnANotttrWind		= 10,
		OnANotttrLight		= 11,
		OnANotttrDark		= 12,
		Chinmoku			= 13,
		Suimin				= 14,
		Touketu				= 15,
		Kizetu				= 16,
		Konran				= 17,
		Mahi				= 18,
		Musi				= 19,
		Kurayami			= 20,
		NoPassing			= 21,
		Boukyaku			= 22,
		}

	public enum AICondition2 : int
		{
		None				= 0,
		/// <summary>
		/// OnHpLessN has value N/10, and OnHpOverN has value N/10 + 9: OnHpLess30 is 3 and
		/// OnHpOver50 is 14.
		/// </summary>
		OnHpLess10			= 1,
		OnHpLess20			= 2,
		OnHpLess30			= 3,
		OnHpLess40			= 4,
		OnHpLess50			= 5,
		OnHpLess60			= 6,
		OnHpLess70			= 7,
		OnHpLess80			= 8,
		OnHpLess90			= 9,
		OnHpOver10			= 10,
		OnHpOver20			= 11,
		OnHpOver30			= 12,
		OnHpOver40			= 13,
		OnHpOver50			= 14,
		OnHpOver60			= 15,
		OnHpOver70			= 16,
		OnHpOver80			= 17,
		OnHpOver90			= 18,
		OnHpMax				= 19,
		OnGaugeToSelect		= 20,
		OnGaugeToExec		= 21,
		OnEnemy1Dead		= 22,
		OnEnemy2Dead		= 23,
		OnEnemy3Dead		= 24,
		OnEnemy4Dead		= 25,
		OnEnemyDeadNum1		= 26,
		OnEnemyDeadNum2		= 27,
		OnEnemyDeadNum3		= 28,
		OnEnemy1Alive		= 29,
		OnEnemy2Alive		= 30,
		OnEnemy3Alive		= 31,
		OnEnemy4Alive		= 32,
		OnEnemyAliveNum1	= 33,
		OnEnemyAliveNum2	= 34,
		OnEnemyAliveNum3	= 35,
		OnEnemyAliveNum4	= 36,
		}

	public enum AIExec : int
		{
		None	= 0,
		Active	= 1,
		Passive	= 2,
		}

	public enum AISwTarget : int
		{
		Me		= 0,
		Friend	= 1,
		}

	/// <summary>
	/// The attribute targets run Fire 12 to Dark 16 and then Nothing 17, so Nothing comes last
	/// here, unlike MagickAttr where it is 0.
	/// </summary>
	public enum AITarget : int
		{
		Random			= 0,
		LowHp			= 1,
		HiHp			= 2,
		HiLv			= 3,
		LowLv			= 4,
		GoodAttr		= 5,
		BadAttr			= 6,
		Chase			= 7,
		Pos1			= 8,
		Pos2			= 9,
		Pos3			= 10,
		Pos4			= 11,
		Fire			= 12,
		Water			= 13,
		Wind			= 14,
		Light			= 15,
		Dark			= 16,
		Nothing			= 17,
		All				= 18,
		TotalDmgHi		= 19,
		TotalDmgLow		= 20,
		TotalHealHi		= 21,
		TotalHealLow	= 22,
		TotalDeDmgHi	= 23,
		TotalDeDmgLow	= 24,
		TotalDeHealHi	= 25,
		TotalDeHealLow	= 26,
		}

	public enum AITiming : int
		{
		None			= 0,
		/// <summary>
		/// OnDamageLessN has value N/10 + 2, and OnDamageOverN has value N/10 + 11: OnDamageLess30
		/// is 5 and OnDamageOver70 is 18.
		/// </summary>
		OnDamage		= 1,
		OnCondition		= 2,
		OnDamageLess10	= 3,
		OnDamageLess20	= 4,
		OnDamageLess30	= 5,
		OnDamageLess40	= 6,
		OnDamageLess50	= 7,
		OnDamageLess60	= 8,
		OnDamageLess70	= 9,
		OnDamageLess80	= 10,
		OnDamageLess90	= 11,
		OnDamageOver10	= 12,
		OnDamageOver20	= 13,
		OnDamageOver30	= 14,
		OnDamageOver40	= 15,
		OnDamageOver50	= 16,
		OnDamageOver60	= 17,
		OnDamageOver70	= 18,
		OnDamageOver80	= 19,
		OnDamageOver90	= 20,
		OnEnemyDead		= 21,
		OnActEnd		= 22,
		}

	//---------------------------------------------------------------------------
	// アクション
	//---------------------------------------------------------------------------
	public enum ActionCategory : int
		{
		NativeMagick	= 0,
		FreeMagick		= 1,
		SphereMagick	= 2,
		EsMagick		= 3,
		PesMagick		= 4,
		EnemyAttack		= 5,
		NormalAttack	= 6,
		SkillMagick		= 7,
		}

	public enum ActionRange : int
		{
		SingleEnemy		= 0,
		SingleFriend	= 1,
		RandomEnemy		= 2,
		RandomFriend	= 3,
		AllEnemy		= 4,
		AllFriend		= 5,
		All				= 6,
		Self			= 7,
		Single			= 8,
		}

	public enum ActionType : int
		{
		HpAttack	= 0,
		HpHeal		= 1,
		EffectOnly	= 2,
		MpAttack	= 3,
		MpHeal		= 4,
		Buff		= 5,
		Debuff		= 6,
		NoCheck		= 7,
		}

	private delegate void BannerListDraw( Int32 aIdx, Int32 aX, Int32 aY );

	/// <summary>
	/// Each named flag is a single bit, so values combine with | and are tested with &amp;:
	/// Chinmoku | Suimin is 3. Bits 0 to 24 and bit 31 are named, and Trans is int.MinValue (the
	/// sign bit). The same names in EffectAbilityType carry other numbers (Chinmoku is 20 there),
	/// so a cast does not carry a flag across.
	/// </summary>
	[Flags]
	public enum BuffFlg : int
		{
		Nil				= 0,
		Chinmoku		= 1,
		Suimin			= 2,
		Touketu			= 4,
		Konran			= 8,
		Baria			= 16,
		NoBuff			= 32,
		NoAttr			= 64,
		HealDamage		= 128,
		NoElement		= 256,
		DestElement		= 512,
		NoHitDamage		= 1024,
		AttrChange		= 2048,
		Reflec			= 4096,
		EffectCounter	= 8192,
		StoneSkin		= 16384,
		NegativeHeal	= 32768,
		TargetLock		= 65536,
		Mahi			= 131072,
		Konran2			= 262144,
		MaRateIfEffect	= 524288,
		MdRateIfEffect	= 1048576,
		NegativeDamage	= 2097152,
		ElementBonus	= 4194304,
		Charm			= 8388608,
		AttrChain		= 16777216,
		Trans			= -2147483648,
		}

	public enum CancelPattern : int
		{
		Damage				= 0,
		Number				= 1,
		BothDamageAndNumber	= 2,
		Action				= 3,
		AddBuff				= 4,
		DamageAndNumber		= 5,
		DamageOrNumber		= 6,
		Category			= 7,
		}

	/// <summary>
	/// Inside gameSystem this nested name hides System.Delegate, so unqualified Delegate means this
	/// one-argument GameLib callback.
	/// </summary>
	private delegate void Delegate( gameSystem.GameLib app );

	public enum EBupFace : int
		{
		Random	= 0,
		Normal	= 1,
		Grad	= 2,
		Angry	= 3,
		Sad		= 4,
		Shy		= 5,
		Surpriz	= 6,
		}

	public enum EFriendReq : int
		{
		None	= 0,
		To		= 1,
		From	= 2,
		}

	public enum EIconMark : int
		{
		Reader	= 0,
		Friend	= 1,
		Helper	= 2,
		Party	= 3,
		Equip	= 4,
		Ok		= 5,
		Lock	= 6,
		}

	public enum EMagicGirlRank : int
		{
		Bronze	= 0,
		Silver	= 1,
		Gold	= 2,
		Platina	= 3,
		Mithril	= 4,
		}

	/// <summary>
	/// FreeMin and Normal share 0, so a switch can label only one of them. FreeMax (11) sits one
	/// past Free10, and None (-1) lies below every action.
	/// </summary>
	public enum ESelectorAction : int
		{
		None		= -1,
		FreeMin		= 0,
		Normal		= 0,
		Free1		= 1,
		Free2		= 2,
		Free3		= 3,
		Free4		= 4,
		Free5		= 5,
		Free6		= 6,
		Free7		= 7,
		Free8		= 8,
		Free9		= 9,
		Free10		= 10,
		FreeMax		= 11,
		Escape		= 12,
		Pass		= 13,
		Trans		= 14,
		Super		= 15,
		TurnUpdate	= 16,
		PreMotion	= 17,
		Continue	= 18,
		EneContinue	= 19,
		NoContinue	= 20,
		Cancel		= 21,
		Max			= 22,
		}

	public enum EStageScene : int
		{
		MainStory	= 0,
		ChrStory	= 1,
		Event		= 2,
		EventPoint	= 3,
		EventRaid	= 4,
		Error		= 5,
		}

	/// <summary>
	/// Declared internal, so this enum cannot be used outside the assembly even though gameSystem
	/// is public.
	/// </summary>
	internal enum EStaminaMode : int
		{
		Normal	= 0,
		Raid	= 1,
		}

	public enum ETapColor : int
		{
		Red		= 0,
		Blue	= 1,
		Square	= 2,
		}

	public enum ETapDraw : int
		{
		Nil			= 0,
		Sprite		= 1,
		Rose		= 2,
		Rose2Line	= 3,
		Common		= 4,
		Common_b	= 5,
		Common_n	= 6,
		System		= 7,
		WinI		= 8,
		RCol		= 9,
		Detail		= 10,
		NewCom		= 11,
		Menu		= 12,
		NoAnim		= 13,
		}

	public enum ETapNew : int
		{
		Circle	= 0,
		SquareL	= 1,
		Square	= 2,
		Diamond	= 3,
		DiaMini	= 4,
		}

	public enum ETapNewState : int
		{
		Positive	= 0,
		Negative	= 1,
		Disable		= 2,
		Other		= 3,
		}

	//---------------------------------------------------------------------------
	// ウィンドウ
	//---------------------------------------------------------------------------
	public enum EWinBack : int
		{
		Nil			= 0,
		Fill		= 1,
		Gradation	= 2,
		}

	/// <summary>
	/// WineRed and Blue swap numbers between EWinColorAB (0, 1) and EWinColorE (1, 0), so casting
	/// one enum to the other changes the color.
	/// </summary>
	public enum EWinColorAB : int
		{
		WineRed		= 0,
		Blue		= 1,
		Gray		= 2,
		RedCross	= 3,
		BlackHalf	= 4,
		}

	public enum EWinColorE : int
		{
		Blue		= 0,
		WineRed		= 1,
		BlueTrans	= 2,
		LightBlue	= 3,
		}

	public enum EWinType : int
		{
		Nil			= 0,
		Normal		= 1,
		Decorate	= 2,
		LeftRight	= 3,
		WinA		= 4,
		WinB		= 5,
		WinC		= 6,
		WinD		= 7,
		WinE		= 8,
		WinF		= 9,
		WinG		= 10,
		WinH		= 11,
		WinI		= 12,
		WinJ		= 13,
		WinK		= 14,
		WinL		= 15,
		WinM		= 16,
		WinN		= 17,
		WinO		= 18,
		WinP		= 19,
		WinQ		= 20,
		WinR		= 21,
		WinZ1		= 22,
		WinZ2		= 23,
		WinZ3		= 24,
		}

	public enum EWinWall : int
		{
		Nil		= 0,
		Dark	= 1,
		Light	= 2,
		}

	public enum EWorkReward : int
		{
		/// <summary>
		/// The reward enums reuse names with different numbers: MagicStone is 1 here, 4 in
		/// RewardType, 3 in PresentType and 2 in MemRecReward. Values must be converted by name,
		/// not by cast.
		/// </summary>
		Nil					= 0,
		MagicStone			= 1,
		Ether				= 2,
		GirlGacyaTicket		= 3,
		MagicGacyaTicket	= 4,
		FreeGacyaPoint		= 5,
		EventPoint			= 6,
		DreamBook			= 7,
		EvGacyaPoint		= 8,
		Live2D				= 9,
		MagicGirl			= 10,
		Magic				= 11,
		Item				= 12,
		}

	//---------------------------------------------------------------------------
	// メニュー
	//---------------------------------------------------------------------------
	public enum EZ_CMN_BTN : int
		{
		NORMAL	= 0,
		RED		= 1,
		BLUE	= 2,
		}

	public enum EZ_MENU_STATE : int
		{
		MENU_HOME			= 0,
		MENU_WORLD_TOP		= 1,
		MENU_GIRL_TOP		= 2,
		MENU_GIRL_PARTY		= 3,
		MENU_GIRL_SPHERE	= 4,
		MENU_MAGIC_TOP		= 5,
		MENU_GACHA_TOP		= 6,
		MENU_SHOP_TOP		= 7,
		MENU_OTHER_TOP		= 8,
		/// <summary>
		/// MENU_NUM equals the count of the nine states before it, 0 through 8.
		/// </summary>
		MENU_NUM			= 9,
		}

	public enum EZ_MENU_TYPE : int
		{
		HOME		= 0,
		WORLD		= 1,
		WORLD_SUB	= 2,
		MAIN		= 3,
		OTHER		= 4,
		OTHER_SUB	= 5,
		}

	private enum EZ_TIMER_SEQ : int
		{
		RUN			= 0,
		TRANSMIT	= 1,
		TRANS_WAIT	= 2,
		}

	//---------------------------------------------------------------------------
	// 効果
	//---------------------------------------------------------------------------
	public enum EffectAbilityType : int
		{
		/// <summary>
		/// The paired values do not share one order: MaMinus (3) comes before MaPlus (4), but
		/// MpHealOnAttackPlus (33) comes before MpHealOnAttackMinus (34), so a partner cannot be
		/// found by a fixed ±1.
		/// </summary>
		Nil					= 0,
		HpPoison			= 1,
		HpRegene			= 2,
		MaMinus				= 3,
		MaPlus				= 4,
		MdMinus				= 5,
		MdPlus				= 6,
		CritMinus			= 7,
		CritPlus			= 8,
		CritDmgMinus		= 9,
		CritDmgPlus			= 10,
		DeCritMinus			= 11,
		DeCritPlus			= 12,
		DropCoinUp			= 13,
		DropExpUp			= 14,
		DropRateUp			= 15,
		DropNumUp			= 16,
		DropRareUp			= 17,
		TransTurnUp			= 18,
		NoBuff				= 19,
		Chinmoku			= 20,
		Suimin				= 21,
		Touketu				= 22,
		Konran				= 23,
		NoHitDamage			= 24,
		NoAttr				= 25,
		HealDamage			= 26,
		AddElement			= 27,
		DecElement			= 28,
		NoElement			= 29,
		DestElement			= 30,
		MpHeal				= 31,
		MpDamage			= 32,
		MpHealOnAttackPlus	= 33,
		MpHealOnAttackMinus	= 34,
		MpHealOnEsPlus		= 35,
		MpHealOnEsMinus		= 36,
		MpHealOnVoidPlus	= 37,
		MpHealOnVoidMinus	= 38,
		MpHealOnWavePlus	= 39,
		MpHealOnWaveMinus	= 40,
		MpHealOnDamagePlus	= 41,
		MpHealOnDamageMinus	= 42,
		MpHealOnTurnPlus	= 43,
		MpHealOnTurnMinus	= 44,
		AddAttrDamage		= 45,
		DeDmgRatePlus		= 46,
		DeDmgRateMinus		= 47,
		DmgRatePlus			= 48,
		DmgRateMinus		= 49,
		DeHealRatePlus		= 50,
		DeHealRateMinus		= 51,
		HealRatePlus		= 52,
		HealRateMinus		= 53,
		Reflec				= 54,
		IgnoreReflec		= 55,
		EffectCounter		= 56,
		DeSpell				= 57,
		Clear				= 58,
		Absorption			= 59,
		StoneSkin			= 60,
		NegativeHeal		= 61,
		FastCast			= 62,
		SlowCast			= 63,
		TargetLock			= 64,
		Mahi				= 65,
		RebornEnemy			= 66,
		Konran2				= 67,
		MaRateIfEffect		= 68,
		MdRateIfEffect		= 69,
		NegativeDamage		= 70,
		ElementBonus		= 71,
		BoostDamage			= 72,
		BoostHeal			= 73,
		DamageByVale		= 74,
		WeakenedAbility		= 75,
		MpCostPlus			= 76,
		MpCostMinus			= 77,
		NoBuff2				= 78,
		HpToDamage			= 79,
		Doom				= 80,
		Death				= 81,
		Charm				= 82,
		AttrChange			= 83,
		AttrResistPlus		= 84,
		AttrResistMinus		= 85,
		Baria				= 86,
		AttrChain			= 87,
		BoostByDamage		= 88,
		TransGaugeMaxDown	= 89,
		NativePowerPlus		= 90,
		NativePowerMinus	= 91,
		FreePowerPlus		= 92,
		FreePowerMinus		= 93,
		EsPowerPlus			= 94,
		EsPowerMinus		= 95,
		VsPowerPlus			= 96,
		VsPowerMinus		= 97,
		MpPoison			= 98,
		MpRegene			= 99,
		HpMaxPlus			= 100,
		HpMaxMinus			= 101,
		MpMaxPlus			= 102,
		MpMaxMinus			= 103,
		TransMaPlus			= 104,
		TransMaMinus		= 105,
		TransMdPlus			= 106,
		TransMdMinus		= 107,
		__Dummy0__			= 108,
		__Dummy1__			= 109,
		__Dummy2__			= 110,
		__Dummy3__			= 111,
		__Dummy4__			= 112,
		__Dummy5__			= 113,
		__Dummy6__			= 114,
		__Dummy7__			= 115,
		__Dummy8__			= 116,
		__Dummy9__			= 117,
		}

	public enum EffectTarget : int
		{
		Me		= 0,
		Target	= 1,
		}

	public enum EffectTarget2 : int
		{
		Nil	= 0,
		Hp	= 1,
		Mp	= 2,
		Ma	= 3,
		Md	= 4,
		}

	public enum EncntText : int
		{
		Zako	= 0,
		Strong	= 1,
		Boss	= 2,
		}

	public enum FreeMagickType : int
		{
		Magick		= 0,
		Equipment	= 1,
		Strength	= 2,
		Evolution	= 3,
		Sale		= 4,
		}

	//---------------------------------------------------------------------------
	// ガチャ
	//---------------------------------------------------------------------------
	public enum GacyaCost : int
		{
		/// <summary>
		/// Each PointN has value N+1, e.g. Point1 is 2 and Point30 is 31.
		/// </summary>
		Stone		= 0,
		FreePoint	= 1,
		Point1		= 2,
		Point2		= 3,
		Point3		= 4,
		Point4		= 5,
		Point5		= 6,
		Point6		= 7,
		Point7		= 8,
		Point8		= 9,
		Point9		= 10,
		Point10		= 11,
		Point11		= 12,
		Point12		= 13,
		Point13		= 14,
		Point14		= 15,
		Point15		= 16,
		Point16		= 17,
		Point17		= 18,
		Point18		= 19,
		Point19		= 20,
		Point20		= 21,
		Point21		= 22,
		Point22		= 23,
		Point23		= 24,
		Point24		= 25,
		Point25		= 26,
		Point26		= 27,
		Point27		= 28,
		Point28		= 29,
		Point29		= 30,
		Point30		= 31,
		}

	public enum GacyaType : int
		{
		MagicGirl	= 0,
		Magic		= 1,
		}

	/// <summary>
	/// A bit set: the OP_ flags use bits 0 to 3 and the TUTO_ flags use bits 8 to 31, leaving bits
	/// 4 to 7 unnamed. TUTO_MENU_MAGIC_DETAIL is the sign bit, so a combined value holding it is
	/// negative.
	/// </summary>
	[Flags]
	public enum GameClearFlg : int
		{
		Nil								= 0,
		OP_BAT_01						= 1,
		OP_ADV_01						= 2,
		OP_ADV_02						= 4,
		OP_ADV_03						= 8,
		TUTO_MENU_EQUIP					= 256,
		TUTO_MENU_PARTY					= 512,
		TUTO_BAT_SYS1					= 1024,
		TUTO_MENU_GIRL_COMPOSE_AFT		= 2048,
		TUTO_MENU_MAGIC_COMPOSE_AFT		= 4096,
		TUTO_FIRST_USER_BATTLE			= 8192,
		TUTO_FIRST_BATTLE_RESULT		= 16384,
		TUTO_MENU_1ST_GACYA				= 32768,
		TUTO_MENU_GROW					= 65536,
		TUTO_MENU_GIRL_COMPOSE			= 131072,
		TUTO_MENU_MAGIC_COMPOSE			= 262144,
		TUTO_MENU_MAGIC_EVOLUTION		= 524288,
		TUTO_MENU_1ST_QUEST				= 1048576,
		TUTO_MENU_CHARA_QUEST			= 2097152,
		TUTO_MENU_GIRL_LIST				= 4194304,
		TUTO_MENU_MAGIC_LIST			= 8388608,
		TUTO_MENU_GIRL_DETAIL			= 16777216,
		TUTO_MENU_GIRL_AWAKE			= 33554432,
		TUTO_MENU_MEMORYS_RECORD		= 67108864,
		TUTO_MENU_EVENT_REWARD			= 134217728,
		TUTO_MENU_MULTI_WANT			= 268435456,
		TUTO_MENU_MULTI_JOIN			= 536870912,
		TUTO_MENU_MULTI_ONLINE			= 1073741824,
		TUTO_MENU_MAGIC_DETAIL			= -2147483648,
		}

	public delegate void GoHomeDelegate();

	//---------------------------------------------------------------------------
	// バトル行動選択
	//---------------------------------------------------------------------------
	public interface IBtlSelector
		{
		/// <summary>
		/// aArgList defaults to null, so implementations receive null whenever a caller omits the
		/// list.
		/// </summary>
		bool Select( gameSystem.ESelectorAction aActionTyp, Int32 aTargetNo, List<Int32> aArgList = null );

		gameSystem.CBtlCharParam Param
			{
			get;
			}
		}

	public enum LSType : int
		{
		Nothing	= 0,
		TeamID	= 1,
		Attr	= 2,
		Weapon	= 3,
		}

	public enum MagickAttr : int
		{
		Nothing	= 0,
		Fire	= 1,
		Water	= 2,
		Wind	= 3,
		Light	= 4,
		Dark	= 5,
		}

	/// <summary>
	/// Being a struct, a copy of this work area is independent, and changes to the copy do not
	/// reach the original unless it is passed by ref.
	/// </summary>
	private struct MdBootWork
		{
		public Int32	phase;
		public Int32	waitCnt;
		public Int32	downloadCnt;
		public Int32	downloadMax;
		public Single	gageNow;
		public Single	gageMax;
		public bool		isDownload;
		}

	/// <summary>
	/// Like MdBootWork, this is copied on assignment. The two String fields start as null in a
	/// default instance, and _MdDebugMenuCallBack takes it by ref so the callback's changes
	/// persist.
	/// </summary>
	private struct MdMenuWork
		{
		public Int32	basePhase;
		public Int32	type;
		public Int32	typeReq;
		public Int32	shortCutPhase;
		public Int32	shortCutRefCon;
		public Int32	phase;
		public Int32	waitCnt;
		public bool		isBootDone;
		public bool		isLoadParam;
		public Int32	downloadCnt;
		public Int32	downloadMax;
		public Single	gageNow;
		public Single	gageMax;
		public String	inputName;
		public String	inputCode;
		}

	public enum MemRecReward : int
		{
		Coin				= 0,
		Exp					= 1,
		MagicStone			= 2,
		Ether				= 3,
		GirlGachaTicket		= 4,
		MagicGachaTicket	= 5,
		FreeGachaPoint		= 6,
		MagicGirl			= 7,
		Magic				= 8,
		EventPoint			= 9,
		}

	public delegate void MotionEndCallBack( UnityEngine.GameObject aObject, Int32 aMotionNo );

	//---------------------------------------------------------------------------
	// モーション
	//---------------------------------------------------------------------------
	public enum MotionType : int
		{
		Continue	= 0,
		Idle		= 1,
		Run			= 2,
		Atk1		= 3,
		Atk3		= 4,
		Mgc1		= 5,
		Mgc3		= 6,
		SMgc1		= 7,
		SMgc3		= 8,
		Sp1			= 9,
		Sp3			= 10,
		Nr			= 11,
		Dmg			= 12,
		Death		= 13,
		DeathWait	= 14,
		Clear		= 15,
		BDmg		= 16,
		Dying		= 17,
		Rev			= 18,
		MkBoss		= 19,
		Cancel		= 20,
		RunStop		= 21,
		Special1	= 22,
		Special2	= 23,
		Special3	= 24,
		Special4	= 25,
		Special5	= 26,
		SpecialMov1	= 27,
		SpecialMov2	= 28,
		SpecialMov3	= 29,
		SpecialMov4	= 30,
		SpecialMov5	= 31,
		}

	public enum MoveType : int
		{
		Non			= 0,
		MoveFront	= 1,
		}

	public enum PreMotion : int
		{
		Nil		= 0,
		EffS	= 1,
		EffM	= 2,
		EffL	= 3,
		NoEff	= 4,
		}

	//---------------------------------------------------------------------------
	// 報酬
	//---------------------------------------------------------------------------
	public enum PresentType : int
		{
		Nil					= 0,
		Coin				= 1,
		Exp					= 2,
		MagicStone			= 3,
		Ether				= 4,
		FreeGachaPoint		= 5,
		GirlGachaTicket		= 6,
		MagicGachaTicket	= 7,
		EventPoint			= 8,
		DreamBook			= 9,
		/// <summary>
		/// Value 10 holds a placeholder name, and the named kinds continue from MagicGirl at 11;
		/// Unknown (17) is the highest value.
		/// </summary>
		_Reseved_10_		= 10,
		MagicGirl			= 11,
		Magic				= 12,
		SuperMagic			= 13,
		EvGacyaPt			= 14,
		Item				= 15,
		Live2D				= 16,
		Unknown				= 17,
		}

	public enum QuestLevel : int
		{
		Bigenner	= 0,
		Medium		= 1,
		Higher		= 2,
		Extreme		= 3,
		Super		= 4,
		}

	public enum RareType : int
		{
		/// <summary>
		/// The ranks are numbered in declaration order, N at 0 through UR at 5.
		/// </summary>
		N	= 0,
		NN	= 1,
		R	= 2,
		SR	= 3,
		SSR	= 4,
		UR	= 5,
		}

	/// <summary>
	/// The first argument is passed by ref, so the callee can replace the caller's variable, while
	/// the second is passed by value.
	/// </summary>
	private delegate void RefAction<T1, T2>( ref T1 arg1, T2 arg2 );

	public enum RewardType : int
		{
		Nil					= 0,
		Coin				= 1,
		Exp					= 2,
		EventPoint			= 3,
		MagicStone			= 4,
		Ether				= 5,
		GirlGacyaTicket		= 6,
		MagicGacyaTicket	= 7,
		FreeGacyaPoint		= 8,
		DreamBook			= 9,
		EvGacyaPt			= 10,
		Live2D				= 11,
		MagicGirl			= 12,
		Magic				= 13,
		Item				= 14,
		/// <summary>
		/// Only RewardType has the three box kinds, at 15 to 17, after Item.
		/// </summary>
		BronzeBox			= 15,
		SliverBox			= 16,
		GoldBox				= 17,
		}

	/// <summary>
	/// Same shape as SlideListDraw, plus an aIsSelect flag; this one is public and SlideListDraw is
	/// private.
	/// </summary>
	public delegate void ScrollListDraw( Int32 aIdx, Int32 aX, Int32 aY, bool aIsSelect );

	//---------------------------------------------------------------------------
	// 画面揺れ
	//---------------------------------------------------------------------------
	public enum ShakeCondition : int
		{
		Nil				= 0,
		PlayerUse		= 1,
		PlayerTarget	= 2,
		}

	public enum ShakeType : int
		{
		Nil				= 0,
		Vertical		= 1,
		Horizontal		= 2,
		DiagonalRight	= 3,
		DiagonalLeft	= 4,
		Random			= 5,
		}

	private delegate void SlideListDraw( Int32 aIdx, Int32 aX, Int32 aY );

	public enum StageEvent : int
		{
		Normal		= 0,
		DayOfWeek	= 1,
		Period		= 2,
		Guerrilla	= 3,
		Raid		= 4,
		Point		= 5,
		}

	public enum ValueUnit : int
		{
		Value		= 0,
		MaxPercent	= 1,
		CurPercent	= 2,
		}

	public enum WeaponType : int
		{
		Sword	= 0,
		Scythe	= 1,
		Stick	= 2,
		Spear	= 3,
		Axe		= 4,
		Bow		= 5,
		Gun		= 6,
		Katana	= 7,
		}

	/// <summary>
	/// Gets the widget, a position, an alpha and aExecCnt, so one method can draw any widget handed
	/// to it.
	/// </summary>
	private delegate void WidgetDraw( gameSystem.CWidget aWidget, Int32 aX, Int32 aY, Single aAlpha, Int32 aExecCnt );

	public enum WorldType : int
		{
		Main		= 0,
		Chr			= 1,
		EventOff	= 2,
		EventOn		= 3,
		}

	/// <summary>
	/// The work struct is passed by ref, so the debug menu callback edits the caller's MdMenuWork
	/// in place rather than a copy.
	/// </summary>
	private delegate void _MdDebugMenuCallBack( gameSystem.GameLib aApp, ref gameSystem.MdMenuWork aWork );

	}	// class gameSystem
