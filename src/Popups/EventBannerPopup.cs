using HDPopup;

/// <summary>
/// 이벤트 상품 배너 팝업. 배너의 상품을 사면 StoreManager가 ClosePopup으로 닫는다.
/// </summary>
public class EventBannerPopup : PopupBase
{
}
