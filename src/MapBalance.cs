/// <summary>
/// Value-type keys that pair a chapter with a level, and a country code with a stage.
/// </summary>
public struct MapKey
{
	public int chapter;
	public int level;

	public MapKey(int _c, int _l)
	{
		chapter = _c;
		level = _l;
	}
}

public struct MapBalanceKey
{
	public int stage;
	public string countryCode;
	
	public MapBalanceKey(string _countrycode, int _stage)
	{
		countryCode = _countrycode;
		stage = _stage;
	}
}
