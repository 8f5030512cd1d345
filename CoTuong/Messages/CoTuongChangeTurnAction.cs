/*
 * Game action tagged with the ChangeTurn type code from CoTuongActions.
 */
using System;
using Games.Base.Messages;

namespace CoTuong.Messages
{
    public class CoTuongChangeTurnAction : GameAction
    {
        public CoTuongChangeTurnAction()
        {
            Type = CoTuongActions.ChangeTurn;
        }
    }
}
