/*
 * Checks that MethodHelper finds and calls a private method by name, but leaves methodInfo null
 * for a public one, so its Invoke throws.
 */
using System;
using CydaTor;
using Xunit;

public class MethodHelperTests
{
    private string Join(string text, int number)
    {
        return text + number;
    }

    public string Public()
    {
        return "";
    }

    [Fact]
    public void InvokesNonPublicMethodsOnly()
    {
        // The type arguments give the return type first, then the parameter types of Join.
        Assert.Equal("a1", new MethodHelper<string, string, int>(typeof(MethodHelperTests), "Join").Invoke(this, "a", 1));
        MethodHelper<string> publicHelper = new MethodHelper<string>(typeof(MethodHelperTests), "Public");
        Assert.Null(publicHelper.methodInfo);
        Assert.Throws<NullReferenceException>(() => publicHelper.Invoke(this));
    }
}
