// Stand-in for FFImageLoading.Transformations: CircleTransformation only marks an image as round.
using FFImageLoading.Forms;

namespace FFImageLoading.Transformations
{
    public class CircleTransformation : ITransformation
    {
    }
}
