// Stand-ins for the namespaces of third-party packages that the scripts name and use nothing from.
namespace TMPro { static class Namespace { } }
namespace MadLevelManager { static class Namespace { } }
namespace Mad { static class Namespace { } }
namespace GameMessages { static class Namespace { } }
