using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.View.Attribute;

namespace Galletor.Hunter.Framework.Dialog
{
    // ArtifactAdvanceDialog (M6Main/Assets/Galletor/Hunter/Scripts/View/Attribute/ArtifactAdvanceDialog.cs)
    public partial class DialogSystem
    {
        public void ShowArtifactAdvanceDialog(int artifactId)
        {
            var dialog = Open<ArtifactAdvanceDialog>();
            dialog.Init(artifactId);
        }
    }
}
