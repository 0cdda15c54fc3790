
public partial class Datatable
{
	/// <summary>
	/// Each event is checked on its own, so overlapping visible events all count.
	/// </summary>
	public int GetActiveWebEventCount()
	{
		int count = 0;

		foreach (var item in dtWebEvent)
		{
			long startTime = item.Value.StartTime;
			long endTime = item.Value.EndTime;
			if( IsVisibleByTime(startTime, endTime, false) == true )
			{
				count += 1;
			}
		}

		return count;
	}

	/// <summary>
	/// Returns the first visible event with MainIcon 1 in enumeration order, or null.
	/// </summary>
	public WebEvent GetMainWebEvent()
	{
		foreach(var item in dtWebEvent)
		{
			long startTime = item.Value.StartTime;
			long endTime = item.Value.EndTime;
			if(IsVisibleByTime(startTime, endTime, false) == true)
			{
				if(item.Value.MainIcon == 1)
				{
					return item.Value;
				}

			}
		}

		return null;
	}
}
