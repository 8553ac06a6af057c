/*
 * Controllers bind and unbind views. The generic form adds overloads typed to one IView subtype.
 */
namespace Galletor.Hunter.Framework
{
    public interface IController
    {
        void Bind(IView view);
        void Unbind(IView view);
    }

    public interface IController<in TView> : IController where TView : IView
    {
        void Bind(TView view);
        void Unbind(TView view);
    }
}
