/*
 * Pairs an object of any type with an Int64 value.
 */
using System;
public class ObjectValueBean<T>
{
public ObjectValueBean() { }
public T obj { get; set; }
public Int64 value { get; set; }
}
