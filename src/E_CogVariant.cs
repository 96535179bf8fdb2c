/*
* The variant of a rotating cog, according to its layer.
*/

public enum E_CogVariant
{
    None,
	Standard,
	Background_2,
	Background_3,
	Foreground_1,
	Foreground_3,
	Silhouette
}
