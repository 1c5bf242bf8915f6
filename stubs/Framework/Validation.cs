// Stand-in for the Solribex platform: replaces the argument and state checks (Solribex.Validation).
namespace Solribex.Validation;

public static class Requires
{
    public static void NotNull(object value, string parameterName)
    {
        if (value is null)
        {
            throw new ArgumentNullException(parameterName);
        }
    }
}

public static class Verify
{
    public static void Operation(bool condition, string message)
    {
        if (!condition)
        {
            throw new InvalidOperationException(message);
        }
    }
}
