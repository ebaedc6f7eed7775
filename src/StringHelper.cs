/*
 * Concatenates strings in order; one overload builds a fresh StringBuilder, the other clears and
 * reuses a caller-supplied one.
 */
using System.Text;
using UnityEngine;

public static class StringHelper {

    public static string MergeString(params string[] args)
    {
        StringBuilder sb = new StringBuilder();
        for(int i = 0; i < args.Length; i++)
        {
            sb.Append(args[i]);
        }
        return sb.ToString();
    }

    public static string MergeString(StringBuilder builder, params string[] args)
    {
        // Setting Length to zero discards earlier contents.
        builder.Length = 0;
        for (int i = 0; i < args.Length; i++)
        {
            builder.Append(args[i]);
        }
        return builder.ToString();
    }
}
