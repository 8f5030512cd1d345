/*
 * Game action tagged with the GameStart type code from CoTuongActions.
 */
using System;
using Games.Base.Messages;

namespace CoTuong.Messages
{
    public class CoTuongGameStartAction : GameAction
    {
        public CoTuongGameStartAction()
        {
            Type = CoTuongActions.GameStart;
        }
    }
}
