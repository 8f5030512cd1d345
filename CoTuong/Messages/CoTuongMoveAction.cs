/*
 * Game action tagged with the Move type code from CoTuongActions.
 */
using System;
using Games.Base.Messages;

namespace CoTuong.Messages
{
    public class CoTuongMoveAction : GameAction
    {
        public CoTuongMoveAction()
        {
            Type = CoTuongActions.Move;
        }
    }
}
