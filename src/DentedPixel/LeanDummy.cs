#if NETFX_CORE
#else
using System.Security;
using System.Security.Permissions;
#endif

namespace DentedPixel {
	public class LeanDummy {
	}
}
