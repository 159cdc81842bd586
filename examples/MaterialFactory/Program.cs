// Shows how the post-processing effects use MaterialFactory: one cached material per shader name
// (asked for twice, the same one comes back), an ArgumentException for a shader that does not
// exist, and Dispose destroying the cached materials.
using System;
using UnityEngine;
using UnityEngine.PostProcessing;

static class Program
{
    static void Main()
    {
        var factory = new MaterialFactory();
        Material bloom = factory.Get("Hidden/Post FX/Bloom");
        Material again = factory.Get("Hidden/Post FX/Bloom");
        Console.WriteLine("same material on the second Get: " + ReferenceEquals(bloom, again));
        Console.WriteLine("its name: " + bloom.name);

        try
        {
            factory.Get("Hidden/Post FX/Nothing");
        }
        catch (ArgumentException e)
        {
            Console.WriteLine("unknown shader: " + e.Message);
        }

        factory.Dispose();
        Console.WriteLine("destroyed after Dispose: " + !bloom);
    }
}
