// Stand-in for the platform services (Hive/Google sign-in, store connection, offerwall), which are not rebuilt:
// signs in as a guest, and answers as a store that sells nothing.
using System;
using UnityEngine;

public class PlatformManager
{
	private static PlatformManager m_Inst = new PlatformManager();
	public static PlatformManager Inst { get { return m_Inst; } }

	// 게스트는 프로필 이미지가 없다.
	public Texture2D ProfileTexture { get; set; }

	// 접속 국가 (게스트는 알 수 없음)
	public string ConnectCountry { get { return string.Empty; } }

	/// <summary>
	/// 게스트로 로그인한다.
	/// </summary>
	public void SignIn(Action cb)
	{
		cb();
	}

	public void SignOut(Action cb)
	{
		ProfileTexture = null;
		cb();
	}

	// 구글 로그인의 서버 인증 코드 (게스트는 없음)
	public string GetServerAuthCode()
	{
		return string.Empty;
	}

	public string GetEmail()
	{
		return string.Empty;
	}

	public string ProfileUrl()
	{
		return string.Empty;
	}

	public string GetCountryCode()
	{
		return ConnectCountry;
	}

	#region Store
	public bool IsIAPInit()
	{
		return false;
	}

	public void ConnectMarket(Action<bool> cb)
	{
		cb(false);
	}

	// 마켓에서 받은 표시 가격 (마켓 연결 없음)
	public string GetInappDisplayPrice(int idGoods)
	{
		return string.Empty;
	}
	#endregion

	// 오퍼월 광고 없음
	public void ShowOfferwall()
	{
	}
}
