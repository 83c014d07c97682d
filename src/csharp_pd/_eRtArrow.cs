/*
 * Declares an empty sealed class with no members.
 */
namespace Ralroza {
public sealed class _eRtArrow {
}

}
