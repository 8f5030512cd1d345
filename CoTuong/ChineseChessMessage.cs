/*
 * Registers the wire schemas for the chess game's messages with a CompactSerializer: one
 * game-result schema with id 80 and the game's own messages with ids 800 to 816. Each schema binds
 * a message type to a numeric id and each of its members to a fixed index. The class keeps no
 * state. Constructing it, as CoTuongModule does with the kernel's serializer, is what performs the
 * registration.
 */
using CoTuong.Messages;
using Zero.Core.Serialization;

public class ChineseChessMessage
{
    public ChineseChessMessage(CompactSerializer cs)
    {
        cs.Add(new SchemaBuilder<ChineseChessGameResult>()
            .Id(80)
            .Add(m => m.Winner, 0, true)
            .Add(m => m.IsDraw, 1, true)
            .Add(m => m.RequestDraw, 2, true)
            .Add(m => m.Users, 3, true)
            .Add(m => m.Experiences, 4, true)
            .Add(m => m.Quitters, 5, true)
            .Add(m => m.Money, 6, true)
            .Done());
        //cotuong msg
        cs.Add(new SchemaBuilder<ClientCoTuongMove>()
            .Id(800)
            .Add(m => m.SenderId, 0, true)
            .Add(m => m.FromIndex, 1, true)
            .Add(m => m.ToIndex, 2, true)
            .Add(m => m.Error, 3, true)
            .Add(m => m.Text, 4, true)
            .Add(m => m.MovedPiece, 5, true)
            .Add(m => m.EatenPiece, 6, true)
            .Done());
        // Same seven members at the same indexes as ClientCoTuongMove. CoTuongState.RePlay builds
        // a ClientCoTuongMove from each replayed move through the BaseCoTuongMove cast.
        cs.Add(new SchemaBuilder<ServerCoTuongMove>()
            .Id(801)
            .Add(m => m.SenderId, 0, true)
            .Add(m => m.FromIndex, 1, true)
            .Add(m => m.ToIndex, 2, true)
            .Add(m => m.Error, 3, true)
            .Add(m => m.Text, 4, true)
            .Add(m => m.MovedPiece, 5, true)
            .Add(m => m.EatenPiece, 6, true)
            .Done());
        // Unlike the two move schemas, this one has no SenderId and puts Error and Text first, at
        // indexes 0 and 1.
        cs.Add(new SchemaBuilder<CoTuongMoveResponse>()
            .Id(802)
            .Add(m => m.Error, 0, true)
            .Add(m => m.Text, 1, true)
            .Add(m => m.FromIndex, 2, true)
            .Add(m => m.ToIndex, 3, true)
            .Add(m => m.MovedPiece, 4, true)
            .Add(m => m.EatenPiece, 5, true)
            .Done());
        // The surrender exchange uses ids 803 to 806. The request names both SenderId and
        // OpponentId, and the confirm carries Agree and OpponentId.
        cs.Add(new SchemaBuilder<ClientCoTuongSurrenderRequest>()
            .Id(803)
            .Add(m => m.SenderId, 0, true)
            .Add(m => m.OpponentId, 1, true)
            .Done());
        cs.Add(new SchemaBuilder<CoTuongSurrenderResponse>()
            .Id(804)
            .Add(m => m.Agree, 0, true)
            .Add(m => m.Error, 1, true)
            .Done());
        cs.Add(new SchemaBuilder<CoTuongSurrenderConfirm>()
            .Id(805)
            .Add(m => m.Agree, 0, true)
            .Add(m => m.OpponentId, 1, true)
            .Done());
        cs.Add(new SchemaBuilder<CoTuongSurrenderConfirmResponse>()
            .Id(806)
            .Add(m => m.SenderId, 0, true)
            .Add(m => m.Error, 1, true)
            .Done());
        // The draw exchange uses ids 807 to 810, parallel to the surrender ones but with SenderId
        // added to the response and to the confirm.
        cs.Add(new SchemaBuilder<ClientCoTuongDrawRequest>()
            .Id(807)
            .Add(m => m.SenderId, 0, true)
            .Add(m => m.OpponentId, 1, true)
            .Done());
        cs.Add(new SchemaBuilder<CoTuongDrawResponse>()
            .Id(808)
            .Add(m => m.SenderId, 0, true)
            .Add(m => m.Agree, 1, true)
            .Add(m => m.Error, 2, true)
            .Done());
        cs.Add(new SchemaBuilder<CoTuongDrawRequestConfirm>()
            .Id(809)
            .Add(m => m.SenderId, 0, true)
            .Add(m => m.Agree, 1, true)
            .Add(m => m.OpponentId, 2, true)
            .Done());
        cs.Add(new SchemaBuilder<CoTuongDrawRequestConfirmResponse>()
            .Id(810)
            .Add(m => m.SenderId, 0, true)
            .Add(m => m.Error, 1, true)
            .Done());

        // CoTuongState treats an incoming YourPieces as the start of a game and sets
        // Session.IsPlaying. RePlay republishes the one stored in a GameStart action.
        cs.Add(new SchemaBuilder<YourPieces>()
            .Id(811)
            .Add(m => m.FirstPlayer, 0, true)
            .Add(m => m.PieceIndexs, 1, true)
            .Done());
        cs.Add(new SchemaBuilder<YourCoTuongTurn>()
            .Id(812)
            .Add(m => m.RemainTime, 0, true)
            .Add(m => m.TimePerTurn, 1, true)
            .Add(m => m.ShortTimePerTurn, 2, true)
            .Done());
        // Same time fields at the same indexes as YourCoTuongTurn, plus UserId at index 3.
        cs.Add(new SchemaBuilder<CoTuongChangeTurn>()
            .Id(813)
            .Add(m => m.RemainTime, 0, true)
            .Add(m => m.TimePerTurn, 1, true)
            .Add(m => m.ShortTimePerTurn, 2, true)
            .Add(m => m.UserId, 3, true)
            .Done());

        //Action 
        cs.Add(new SchemaBuilder<CoTuongMoveAction>()
            .Id(814)
            .Add(m => m.Type, 0, true)
            .Add(m => (ServerCoTuongMove)m.Message, 1, true)
            .Done());
        // Each action schema pairs a Type with its Message cast to one concrete type, here
        // CoTuongChangeTurn. RePlay applies the matching cast when it reads a ChangeTurn action
        // back.
        cs.Add(new SchemaBuilder<CoTuongChangeTurnAction>()
            .Id(815)
            .Add(m => m.Type, 0, true)
            .Add(m => (CoTuongChangeTurn)m.Message, 1, true)
            .Done());
        // GameStart actions carry YourPieces at index 1, the type RePlay casts to for
        // CoTuongActions.GameStart.
        cs.Add(new SchemaBuilder<CoTuongGameStartAction>()
            .Id(816)
            .Add(m => m.Type, 0, true)
            .Add(m => (YourPieces)m.Message, 1, true)
            .Done());
    }
}
