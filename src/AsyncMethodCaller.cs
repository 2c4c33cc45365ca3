/*
 * Declares a delegate type for any method that takes no arguments and returns nothing.
 */
namespace BRIRAVAN
{
public delegate void AsyncMethodCaller();
}
