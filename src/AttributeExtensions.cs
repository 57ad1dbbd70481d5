/*
 * Declares three property attributes that carry data for inspector drawing: a button that calls a
 * named function with fixed arguments, a text comment, and a handle-point marker with an array
 * flag. Each one only keeps the values passed to its constructor.
 */
using UnityEngine;
public class CallFunctionAttribute : PropertyAttribute {
    public readonly string buttonName;
    public readonly string functionName;
    public readonly object[] param;

    public CallFunctionAttribute(string functionName, string buttonName, params object[] param) {
        this.buttonName = buttonName;
        this.functionName = functionName;
        // A null or empty button name falls back to the function name, so the label is never empty
        // while functionName is set.
        if (string.IsNullOrEmpty(buttonName)) {
            this.buttonName = functionName;
        }
        this.param = param;
    }
}
public class CommentAttribute : PropertyAttribute {
    public readonly string comment;
    public CommentAttribute(string comment) {
        this.comment = comment;
    }
}

public class HandlePointAttribute : PropertyAttribute {
    public readonly bool isArrayPoint;
    /// <summary>
    /// The parameterless form is the same as passing false.
    /// </summary>
    public HandlePointAttribute() {
        isArrayPoint = false;
    }

    public HandlePointAttribute(bool isArrayPoint) {
        this.isArrayPoint = isArrayPoint;
    }
}
