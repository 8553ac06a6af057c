using UnityEngine;

namespace Galletor.Hunter
{
    public partial class M6Main
    {
        /// <summary>
        /// 场景中的 UI 3D 相机：角色、神器、神格模型显示在其下（界面以 FindObjectOfType&lt;UI3DCamera&gt; 取用，战斗中关其 Camera）
        /// </summary>
        partial void CreateUI3DCamera()
        {
            GameObject camera = new GameObject("UI3DCamera");
            camera.AddComponent<Camera>();
            camera.AddComponent<UI3DCamera>();
            camera.transform.SetParent(transform);
        }
    }
}
