/*
 * Loads and caches the textures the board uses and exposes the newest instance through the static
 * Current, which each constructor call overwrites. Overlay images are keyed by PieceState and
 * piece images by BlockType. Empty and Normal map to null, so nothing is drawn for them, and
 * lookups of unknown keys also return null.
 */
#region using

using System.Collections.Generic;
using CoTuong.Messages;
using Zero.Games.Engine;
using Zero.Games.Engine.Components;

#endregion

namespace CoTuong.Components
{
    public class TextureHelper
    {
        public static TextureHelper Current;
        private readonly ITextureManager _textureManager;

        private readonly IDictionary<BlockType, Texture> _pieceTextures = new Dictionary<BlockType, Texture>();
        private readonly IDictionary<PieceState, Texture> _stateTextures = new Dictionary<PieceState, Texture>();
        private IDictionary<BlockType, Texture> _pieceTexturesOpp = new Dictionary<BlockType, Texture>();

        public TextureHelper(ITextureManager textureManager)
        {
            Current = this;
            _textureManager = textureManager;
            LoadTextureDic();
        }

        private void LoadTextureDic()
        {
            _pieceTextures[BlockType.Empty] = null;
            _pieceTextures[BlockType.Suggest] = _textureManager.Load("suggest_move");

            _stateTextures[PieceState.Normal] = null;
            _stateTextures[PieceState.Selected] = _textureManager.Load("selected");
            _stateTextures[PieceState.Eatable] = _textureManager.Load("suggest_eat");
            _stateTextures[PieceState.Lastmove] = _textureManager.Load("last_move");

            // The piece sheet is cut into a 2 by 8 grid of 62x62 cells. Cell i is stored under
            // idsDown[i] in _pieceTextures and under idsUp[i] in _pieceTexturesOpp.
            var sprite = _textureManager.Load("pieces");
            var size = new Vector2(62, 62);
            var startPos = new Vector2(0, 0);
            var pos = Layout.Grid(2, 8, size, startPos, sprite.Size);
            var idsDown = new[]
                          {
                              11, 1, 12, 2, 13, 3, 16, 6, 14, 4, 15, 5, 17, 7, 18, 8
                          };
            // Each pair of idsDown is swapped, so the same cell maps to the opposite colour: cell
            // 0 is type 11 in one table and type 1 in the other.
            var idsUp = new[]
                        {
                            1, 11, 2, 12, 3, 13, 6, 16, 4, 14, 5, 15, 7, 17, 8, 18
                        };

            // Copied before the loop, so the opposite table also holds the Empty and Suggest
            // entries.
            _pieceTexturesOpp = new Dictionary<BlockType, Texture>(_pieceTextures);
            for (int i = 0; i < 2 * 8; i++)
            {
                var sub = sprite.CreateSub(pos[i].X, pos[i].Y, size.X, size.Y);
                _pieceTextures[(BlockType)idsDown[i]] = sub;
                _pieceTexturesOpp[(BlockType)idsUp[i]] = sub;
            }
        }

        public Texture GetTextureByType(BlockType type)
        {
            _pieceTextures.TryGetValue(type, out var texture);
            return texture;
        }

        public Texture GetStateTexture(PieceState state)
        {
            _stateTextures.TryGetValue(state, out var texture);
            return texture;
        }
    }
}
