/*
 * Gameplay scene shared by both chess apps. On Load it builds the board, players, actions,
 * eaten-pieces and result parts, and it draws a tiled background behind them. Each time it becomes
 * active it hides the footers and the result part. It also follows the "app.change" bus event to
 * switch the bubble chat's app id.
 */
using CoTuong.Components;
using CoTuong.Parts;
using Zero.Games.Engine;
using Zero.Games.Engine.Components;
using Games.Base;
using Games.Base.Chat;
using Games.Base.Components;
using Games.Base.Scenes;
using Games.Base.Tutorial;
using Zero.Bus;
using CoTuong.Tutorial;

namespace CoTuong
{
    public class CoTuongScene : GamePlayScene
	{
		private CoTuongActionsPart _actionsPart;
		private BanCo _banCo;
        private Texture _bg;
		private EatPiecesPart _eatPiecesPart;
		private PlayersPart _playersPart;
		private ResultPart _resultPart;
		public CoTuongScene(EngineContext context, ITextureManager textureManager, IBus bus, IMessageService messageService)
			: base(context, textureManager, bus, messageService)
		{
			_bus.SubcribeUI("app.change", ChangeApp);
		}

        private void ChangeApp(object obj)
        {
            var app = (int)obj;
            // Other app ids are ignored, so the bubble chat keeps the last chess app id it was
            // given.
            if (app == Games.Base.Games.CoTuong || app == Games.Base.Games.CoUp)
            {
                SetBubbleChatAppId(app);
            }
        }

		public override void Init(IComponentContainer container)
		{
			ConfirmNeeded = true;
			base.Init(container);
		}

		public override void Load()
		{
			base.Load();
			new TextureHelper(_textureManager);
			AddComponentsToGameView();
			// The bubble positions come from CoTuongConstant.Current.PlayerPos, and this is added
			// only after the parts already exist.
			AddBubbleMessageComponent(CoTuongConstant.Current.PlayerPos);
            _bg = _textureManager.Load("cotuong_bg");
           
            // This runs on every Load, so each call adds another CoTutCoBan to the shared tutorial
            // collection.
            Games.Base.Tutorial.Tutorial.Collections.Add(new CoTutCoBan(TutLayout, _bus));
			
			StartButton.Pos = new Vector2(400, 270);
			SignalView.Pos = new Vector2(15, 90);
		}

		private void AddComponentsToGameView()
		{
            _playersPart = new PlayersPart(_textureManager, _bus);
            _actionsPart = new CoTuongActionsPart(_textureManager, _bus);
            _eatPiecesPart = new EatPiecesPart(_textureManager, _bus);
            _resultPart = new ResultPart(_textureManager, _bus);
			_banCo = new BanCo(_textureManager, _bus);
			GameView.Add(_playersPart);
			GameView.Add(_actionsPart);
            GameView.Add(_eatPiecesPart);
            GameView.Add(_banCo);
			GameView.Add(_resultPart);
            
        }

        public override void Draw(ICanvas canvas)
        {
            // The background is drawn first so that everything base.Draw paints lands on top of
            // it.
            canvas.DrawFullScreen(_bg, Color.White, Effect.Tiling);
            base.Draw(canvas);
        }

		public override void Active()
		{
			base.Active();
			UserFooter.Visible = false;
            // Results from a previous game are hidden every time the scene becomes active.
            _resultPart.HideAll();
			LoginFooter.Visible = false;
			BaseUnit.Pos = new Vector2(840, 304);
		}
	}
}
