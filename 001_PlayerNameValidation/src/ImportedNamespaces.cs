// Namespaces of the studio's libraries that game files import but take no type from; declared
// empty so those imports resolve.
namespace Stores { }
namespace CustomLoading { }
namespace Skill { }
namespace Solmevio.Amazon { }
namespace Solmevio.Analytics.Events { }
namespace Solmevio.Collections { }
namespace Solmevio.Combat { }
namespace Solmevio.Debugger { }
namespace Solmevio.Gameplay.Event { }
namespace Solmevio.Helper { }
namespace Solmevio.IAP.Security { }
namespace Solmevio.IO { }
namespace Solmevio.Patterns.Behavioral.Observer { }
namespace Solmevio.Patterns.Json { }
namespace Solmevio.Persistence { }
namespace Solmevio.UI.Button { }
namespace Solmevio.Util { }
