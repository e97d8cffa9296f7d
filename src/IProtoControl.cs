/*
 * Declares a prototype contract: check IsProto, create an instance, copy the prototype.
 */
namespace Brironix.UISigma.Layout
{
    public interface IProtoControl
    {
        bool IsProto();
        object Instantiate();
        IProtoControl CopyProto();
    }
}
