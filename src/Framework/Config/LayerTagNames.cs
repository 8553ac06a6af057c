/*
 * Tag strings used to find each UI layer. All lists them in the same bottom-to-top order.
 */
namespace Galletor.Hunter.Framework.Config
{
    /// <summary>
    /// 界面层的标签（也是层物体的名字），自下而上
    /// </summary>
    public static class LayerTagNames
    {
        public const string SceneLayer = "SceneLayer";
        public const string HUDLayer = "HUDLayer";
        public const string DialogLayer = "DialogLayer";
        public const string NewHandLayer = "NewHandLayer";
        public const string TopMsgLayer = "TopMsgLayer";

        public static readonly string[] All = { SceneLayer, HUDLayer, DialogLayer, NewHandLayer, TopMsgLayer };
    }
}
