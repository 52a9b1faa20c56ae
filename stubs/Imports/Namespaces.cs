// Stands in for the namespaces of packages that the scripts import but use nothing from.
namespace LabConfig { }
namespace LabFramework { }
namespace VLabObject { }
namespace Tomato.HotFix { }
namespace Tomato.Modularized { }
namespace Tomato.VirtualLBWrapper.DataCollection { }
namespace Tomato.VirtualLBWrapper.LabData { }
namespace Tomato.VirtualLBWrapper.SceneManagement { }
namespace TortaVel.Modifer { }
namespace DorvaDex { }
namespace VLab { }
namespace XNode { }
namespace ChemistryReaction { }
namespace VLabFramework { }
namespace Assets.Scripts.UI.Wnd { }
namespace Hy.Tomato.GeneralAbility.Interactive.LaunchSwitch.Scene { }
