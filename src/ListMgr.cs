public class ListMgr
{
	/// <summary>
	/// The card kinds in id order: five common cards, SSR, then food, water and the medicines.
	/// </summary>
	public enum eCardsIndex
	{
		N,R,SR,S,SS,SSR,food,water,scurvyMedic,feverMedic,infectMedic,sedative
	}
}
