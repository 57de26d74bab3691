using System;

[AttributeUsage(AttributeTargets.Field)]
public class BindAttribute : Attribute
{
}
