using System;

// 정수 두 개 (아이템 ID 와 수량, 열과 행 수 등)
[Serializable]
public class IntVector2
{
	public int x;
	public int y;

	public IntVector2(int x, int y)
	{
		this.x = x;
		this.y = y;
	}
}
