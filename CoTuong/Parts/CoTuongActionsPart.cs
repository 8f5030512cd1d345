/*
 * Runs the in-game draw and surrender actions. Two buttons added by Load send requests to the
 * opponent after a confirmation. Bus handlers registered in the constructor answer the opponent's
 * own requests and report results as toasts. The buttons are shown when YourPieces arrives for a
 * non-viewer and hidden on GameEnd for the two listed applications, and each show or hide resets
 * the draw-request count.
 */
using Games.Base;
using Games.Base.Components;
using Zero.Bus;
using Zero.Games.Engine;
using CoTuong.Messages;
using Zero.Games.Engine.Components;
using CoTuong.Components;
using Games.Base.Data;
namespace CoTuong.Parts
{
    using Zero.Games.Engine;
    using Games.Base.Messages;
public class CoTuongActionsPart : BasePart
{
	private ITextureManager _textureManager;
	private IBus _bus;

	private TransparentButton _xinHoa;
	private TransparentButton _xinThua;
	/// <summary>
	/// Draw requests sent since the buttons were last shown or hidden; OnXinHoa stops sending once
	/// it reaches 3.
	/// </summary>
	private int _xinHoaCount;
	
	public CoTuongActionsPart(ITextureManager textureManager, IBus bus)
	{
		_textureManager = textureManager;
		_bus = bus;
        _bus.SubcribeUI<CoTuongDrawResponse>(OnDrawResponse);
        _bus.SubcribeUI<ClientCoTuongDrawRequest>(OnClientDrawRequest);
        _bus.SubcribeUI<CoTuongDrawRequestConfirmResponse>(DrawRequestConfirmResponse);

        _bus.SubcribeUI<CoTuongSurrenderResponse>(OnSurrenderResponse);
        _bus.SubcribeUI<ClientCoTuongSurrenderRequest>(OnClientSurrenderRequest);
        _bus.SubcribeUI<CoTuongSurrenderConfirmResponse>(OnSurrenderConfirmResponse);
        _bus.SubcribeUI<YourPieces>(OnYourPieces);
        _bus.SubcribeUI<GameEnd>(OnGameEnd);

    }
    public override void Load()
    {
        base.Load();

        // The buttons are created here, after the constructor's subscriptions, and
        // SetActionVisible relies on both existing.
        Parent.AddTransparentButton(ref _xinHoa, "xinhoa", 817, 497, OnXinHoa);
        Parent.AddTransparentButton(ref _xinThua, "xinthua", 817, 569, OnXinThua);
    }

    private void OnYourPieces(YourPieces m)
    {
            SetActionVisible(!CoTuongState.Current.IsViewer);
            // Announces the start to other listeners on the bus.
            _bus.Publish("game.started", null);
        }

    void OnGameEnd(GameEnd obj)
    {
            // A GameEnd from any other application leaves the buttons as they are.
            if (Global.Application != Games.Base.Games.CoTuong && Global.Application != Games.Base.Games.CoUp)
            {
                return;
            }
            SetActionVisible(false);
        }
    public void SetActionVisible(bool b)
    {
        _xinHoa.Visible = b;
        _xinThua.Visible = b;
        _xinHoaCount = 0;
    }

    void OnXinThua()
    {
        var opp = CoTuongState.Current.Opponent;
        if (opp == null) return;
        // Nothing is sent without an opponent or when the user declines; the opponent is read
        // before the dialog opens.
        Platform.Confirm("Xin Thua", "Bạn chắc chắn muốn xin thua?", c =>
        {
            if (!c) return;
            _bus.Send(new ClientCoTuongSurrenderRequest { OpponentId = opp.Id });
        });
    }

    void OnXinHoa()
    {
        // Example: after three accepted confirmations, further taps do nothing until
        // SetActionVisible resets the count; a declined dialog does not count.
        if (_xinHoaCount >= 3) return;
        var opp = CoTuongState.Current.Opponent;
        if (opp == null) return;
        Platform.Confirm("Xin Hòa", "Bạn chắc chắn muốn xin hòa cờ?", c =>
        {
            if(!c) return;
            _bus.Send(new ClientCoTuongDrawRequest { OpponentId = opp.Id });
            _xinHoaCount++;
        });
    }

    void OnDrawResponse(CoTuongDrawResponse m)
    {
        Platform.Toast(m.Error < 0 ? "Lỗi" : m.Agree ? "Hòa cờ" : "Đối thủ không đồng ý hòa cờ");
    }

    /// <summary>
    /// Handles the opponent's draw request: agreeing sends a confirm with Agree set, and declining
    /// sends no reply at all.
    /// </summary>
    void OnClientDrawRequest(ClientCoTuongDrawRequest m)
    {
        var opp = CoTuongState.Current.Opponent;
        if (opp == null) return;
        Platform.Confirm("Đối thủ xin hòa","Chấp nhận hòa cờ",c =>
        {
            if(!c) return;
            _bus.Send(new CoTuongDrawRequestConfirm{OpponentId = opp.Id,Agree = true});
        });
    }

	void DrawRequestConfirmResponse(CoTuongDrawRequestConfirmResponse m)
	{
        // A negative Error shows nothing.
        if(m.Error < 0) return;
        Platform.Toast("Hòa cỜ");
	}

   
    void OnSurrenderResponse(CoTuongSurrenderResponse m)
    {
    }
    /// <summary>
    /// Same pattern as the draw request: only agreement sends a confirm.
    /// </summary>
    void OnClientSurrenderRequest(ClientCoTuongSurrenderRequest m)
    {
        var opp = CoTuongState.Current.Opponent;
        if (opp == null) return;
        Platform.Confirm("Xin Thua","Chấp nhận thua cờ",c =>
        {
            if(!c) return;
            _bus.Send(new CoTuongSurrenderConfirm{OpponentId = opp.Id,Agree = true});
        });
    }
    void OnSurrenderConfirmResponse(CoTuongSurrenderConfirmResponse m)
    {
        if(m.Error<0) return;
        Platform.Toast("Thua cỜ");

    }
}
}
