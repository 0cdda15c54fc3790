namespace AL
{
	// 로그 창구 (UIHeroCostumeHandler 의 using Debug = AL.Debug; 이 가리키는 형)
	public static class Debug
	{
	}
}
