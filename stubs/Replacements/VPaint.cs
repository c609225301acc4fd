// Stands in for the Valkyrie VPaint vertex-painting package (not VPaint): only the types src/Valkyrie/VPaint names, with no painting.
namespace Valkyrie.VPaint
{
	public interface IVPaintIdentifier { }

	public class VPaintObject : UnityEngine.Object, IVPaintIdentifier { }
}
