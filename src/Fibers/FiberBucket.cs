/*
 * Names two buckets, Manual and Update, for grouping fibers.
 */
namespace Fibers
{
	public enum FiberBucket
	{
		Manual,
		Update
	}
}
