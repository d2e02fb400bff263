// Namespaces that StatefulResources imports; the types that other parts use from them are
// declared where those parts are built.
namespace com.ibm.team.foundation.common.util
{
}

namespace com.ibm.team.foundation.common.services.client
{
}
