/*
 * A modal tip request has a Priority and a Show method that takes a completion callback. Priority
 * values count up in declared order, from Lowest = 0 to Highest = 9.
 */
using System;

namespace Galletor.Hunter.Controller.ModalTip
{
    public enum Priority
    {
		Lowest,
        Guide,
        UnlockNewFeature,
        GenFound,
        LevelUp,
        NewCard,
        System,
        Tip,
        Story,
        Highest,
    }

    public interface IModalTipRequest
    {
        Priority Priority { get; }
        void Show(Action callback);
    }
}
