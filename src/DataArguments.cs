/*
 * Declares a class that has no members.
 */
namespace TalsaVex
{
    public class DataArguments
    {
    }
}
