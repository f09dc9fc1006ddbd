/*
 * Restriction that passes only while zero or one touches are active, so a multi-finger touch
 * blocks the input.
 */
using GameLibrary.Core.UI.Input.Controller;
using UnityEngine;

namespace GameLibrary.Core.UI.Input.Model.Action
{
    public class MultitouchRestriction : InputRestriction
    {
        public override bool CheckRestriction()
        {
            return UnityEngine.Input.touchCount <= 1;
        }
    }
}
