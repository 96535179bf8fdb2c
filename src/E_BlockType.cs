/*		E_BlockType.cs 
 *		
 *		Defines different block types.
*/

public enum E_BlockType
{
	Soft, Hard
}
