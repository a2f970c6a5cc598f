/*
 * One entry of the words resource: its name, ID and localisation key.
 */
using System;

[Serializable]
public class WordAccessor
{
	public string name;
	public int m_wordID;
	public string m_localisationKey;
}
