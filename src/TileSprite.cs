/*
 * Resolves the sprite name for a block or special tile. Bomb, explosive, chest, cauldron, garbage
 * and mirror types get fixed names from a switch. Plain blocks get block_ followed by the colour's
 * integer value.
 */
using UnityEngine;

/// <summary>
/// Block 및 Blocker 이미지 Managing
/// </summary>
public class TileSprite : MonoBehaviour 
{
	[SerializeField]	public UISprite sprite;

	public static string GetTileSpriteName(ETileType _t)
	{
		// Uses ETileColor.Invalid, so a plain block type resolved here is named from that colour's
		// integer value.
		return GetTileSpriteName (ETileColor.Invalid, _t, false, false);
	}

	public static string GetTileSpriteName(ETileColor color, ETileType type, bool _isTouched, bool _decayed )
	{
		// Stays null for any type the switch does not name that is also outside 0 and 101 to 200,
		// so callers can receive null.
		string retSpriteName		= null;

		int col		= (int)color;
		int att		= (int)type;
		// Shared prefixes for the bomb cases below.
		string block		= "boss_me_";
		string explosive	= "explosive_";

		switch( type ) {
		case ETileType.Bomb_M4 		: retSpriteName = block+"bomb_4_0"; break;
		case ETileType.Bomb_M5 		: retSpriteName = block+"bomb_5_0"; break;
		case ETileType.Bomb_M6 		: retSpriteName = block+"bomb_6_0"; break;
		case ETileType.Bomb_Cross 	: retSpriteName = block+"bomb_c46"; break;
		case ETileType.Bomb_Edge 	: retSpriteName = block+"bomb_c45"; break;
		case ETileType.Bomb_BigM6	: retSpriteName = block+"bomb_c56"; break;
		
		case ETileType.Explosive_Hor				: retSpriteName = "combo_line_1"; break;
		case ETileType.Explosive_Ver				: retSpriteName = "combo_line_0"; break;
		case ETileType.Explosive_SmallBomb			: retSpriteName = explosive+"sbomb"; break;
		case ETileType.Explosive_BigBomb 			: retSpriteName = explosive+"bbomb"; break;
		case ETileType.Explosive_AllBomb			: retSpriteName = explosive+"all"; break;
		case ETileType.Explosive_3COMBO				: retSpriteName = "3_combo"; break;
		case ETileType.Explosive_CrossDiagonal		: retSpriteName = "combo_item0"; break;
		case ETileType.Explosive_Chess				: retSpriteName = "combo_item1"; break;
		case ETileType.Explosive_5COMBO				: retSpriteName = "5_combo"; break;
		case ETileType.Explosive_7COMBO				: retSpriteName = "7_combo"; break;

		case ETileType.Treasure			: retSpriteName = "chest_box"; break;
		case ETileType.Cauldron			: retSpriteName = "cauldron"; break;

		case ETileType.Bomb_Special			: retSpriteName = "special_bomb"; break;
		// Bomb_Clear and Bomb_Explosive_Clear share the all_bomb sprite.
		case ETileType.Bomb_Clear			: retSpriteName = "all_bomb"; break;

		case ETileType.Bomb_Explosive_Clear			: retSpriteName = "all_bomb"; break;
		case ETileType.Bomb_Explosive_3COMBO		: retSpriteName = "3_combo_bomb"; break;
		case ETileType.Bomb_Explosive_CrossDiagonal	: retSpriteName = "crossdiagonal_combo_bomb"; break;
		case ETileType.Bomb_Explosive_Chess			: retSpriteName = "chess_combo_bomb"; break;
		case ETileType.Bomb_Explosive_5COMBO		: retSpriteName = "5_combo_bomb"; break;
		case ETileType.Bomb_Explosive_7COMBO		: retSpriteName = "7_combo_bomb"; break;

		case ETileType.Garbage						: retSpriteName = "junk"; break;

		// Both mirror states fall through to one sprite.
		case ETileType.Mirror_Disabled				:
		case ETileType.Mirror_Target				: retSpriteName = "mirror"; break;

		default:
		{
			// Type value 0 and the 101 to 200 range both use a colour-based name; for example,
			// colour value 2 yields block_2.
			if(att == 0 || (att > 100 && att < 201) )
			{
				retSpriteName = "block_" + col.ToString();
			}
		}
		break;
		}

		return retSpriteName;
	}
}
