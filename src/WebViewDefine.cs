/*
 * Maps each help or legal page the game can show to a caption and a URL, and names the prefab path
 * for the popup that displays them. Contents values index two parallel arrays, so the enum order
 * must match CaptionTitiles and ContentsURL entry for entry. ToURL fills a version folder into the
 * templates that take one, and appends a timestamp query to the legal pages.
 */
using System;

public static class WebViewDefine
{

	public const string WebViewPopupPrefPath = "Prefabs/Common/Mobile/WebViewPopup";

	private const string HTMLFileName = "help.html";

	private const string HelpRootPath = "https://mobile.game.example/docs/{0}help/";

	private const string PlatformDirectory = "google/";

	#region 公開URL
	/// <summary>
	/// {0} is replaced in ToURL by a version folder such as "g123/".
	/// </summary>
	private const string HelpURL = "https://mobile.game.example/docs/{0}help/google/help.html";
	/// <summary>
	/// Contains no placeholder; ToURL returns it as is.
	/// </summary>
	private static readonly string InfoURL = "http://info.game.example/info/rktn/info.php?pf=google&p=0&k=all";

	private const string InquiryFormURL = "https://form.portal.example/form/game/index.php";
	private const string TermsOfServiceURL = "https://mobile.game.example/docs/{0}terms-of-service.html";
	private const string SpecifiedCommercialTransactionsURL = "https://mobile.game.example/docs/{0}specified-commercial-transactions.html";
	private const string PaymentServicesActURL = "https://mobile.game.example/docs/{0}payment-services.html";
	#endregion

	/// <summary>
	/// Indexed by (int)Contents, so a new page needs an entry here and in ContentsURL at the same
	/// position.
	/// </summary>
	private static readonly string[] CaptionTitiles = new string[]{
		"ヘルプ",
		"お知らせ",
		"お問い合わせ",
		"利用規約",
		"特定商取引法に基づく表示",
		"資金決済法に基づく表示"
	};

	private static readonly string[] ContentsURL = new string[]{
		HelpURL,
		InfoURL,
		InquiryFormURL,
		TermsOfServiceURL,
		SpecifiedCommercialTransactionsURL,
		PaymentServicesActURL
	};

	public enum Contents{
		/// <summary>
		/// ヘルプ
		/// </summary>
		Help,

		/// <summary>
		/// お知らせ
		/// </summary>
		Info,

		/// <summary>
		/// お問い合わせ
		/// </summary>
		Inquiry,

		/// <summary>
		/// 利用規約
		/// </summary>
		TermsOfService,

		/// <summary>
		/// 特定商取引法に基づく表示
		/// </summary>
		SpecifiedCommercialTransactions,

		/// <summary>
		/// 資金決済法に基づく表示
		/// </summary>
		PaymentServicesAct
	}

	public static string ToCaption(this Contents contents){
		return CaptionTitiles [(int)contents];
	}

	public static string ToURL(this Contents contents){
		string formatedURL = ContentsURL [(int)contents];
		// These four templates take a folder built as "g" + version + "/"; if AppData.GetVersion()
		// returns 123, "{0}terms-of-service.html" becomes "g123/terms-of-service.html".
		if (contents == Contents.Help || contents == Contents.TermsOfService || contents == Contents.SpecifiedCommercialTransactions || contents == Contents.PaymentServicesAct) {
			string version = string.Empty;
			version = "g";
			version += AppData.GetVersion ();
			version += "/";
			formatedURL = string.Format (formatedURL, version);
		}
		// Legal pages get a local yyyyMMddHHmmss timestamp as ?d=, so requests made in different
		// seconds use different URLs; the Inquiry URL is left without a query here.
		if (contents == Contents.TermsOfService || contents == Contents.SpecifiedCommercialTransactions || contents == Contents.PaymentServicesAct) {
			formatedURL = formatedURL + "?d=" + DateTime.Now.ToString ("yyyyMMddHHmmss");
		}
		return formatedURL;
	}
}
