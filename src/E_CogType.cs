/*
*   The diffrerent variant of cogs by type nothing else are not differentiated except those.
*/
public enum E_CogType 
{
	None,
	Cog1,
	Cog2,
	Cog3,
	Cog4,
	Cog5,
	Cog6,
	Cog7_HUB_MiddleGear,
	Cog8_HUB_BigGear,
	Cog9_HUB_LittleGear,
	Cog10_Concerto_BigGear,
	Cog11_Concerto_KeynoteGear,
	Cog12_Concerto_FakeGear,
	Cog13_DeadlyA,
	Cog14_DeadlyB,
	TUrboCOGS,
	Cog_Room1_5,
	Cog_HUB_HalllA,
	Cog_HUB_HallB
}
