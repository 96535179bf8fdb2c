/*
 * Declares plain enums: component kinds for opacity, four directions plus none, tangent sides and
 * tangent modes.
 */
namespace com.brirorex.spear
{
	public enum TypeComponentOpacity
	{
		CanvasGroup,
		SpriteRenderer,
		Image
	}
}

namespace nAudio 
{
	public enum Sens2
    {
        LEFT,RIGHT,BOT,TOP,NONE
    }
}

namespace nPath 
{
	public enum ETangent {
		LEFT,
		RIGHT,
	}
	
	public enum ETangentMode
	{
		AUTO,LINEAR,MANUAL,CONNECTE
	}
}
