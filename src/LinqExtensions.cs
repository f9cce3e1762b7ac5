/*
 * Sorts queries by a property path given as a string, such as "Address.City", by building the
 * key-selector lambda at runtime and calling the matching Queryable ordering method through
 * reflection. The four public ordering wrappers all go through one private builder, so a query
 * provider receives the same expression tree a typed lambda would give it. ForEach also lets its
 * callback stop the loop early.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace DALNOVAN.Integration.Servicebus.Core
{
  public static class LinqExtensions
  {

    private static IOrderedQueryable<T> ApplyOrder<T>(
      IQueryable<T> source,
      string property,
      string methodName)
    {
      // Each dot-separated segment becomes one property access: for "Address.City" the body
      // becomes x.Address.City, and type ends as the type of City, which becomes the key type.
      string[] props = property.Split('.');
      Type type = typeof(T);
      ParameterExpression arg = Expression.Parameter(type, "x");
      Expression expr = arg;
      foreach (string prop in props)
      {
        // use reflection (not ComponentModel) to mirror LINQ
        PropertyInfo pi = type.GetProperty(prop);
        // A segment that names no public instance property leaves pi null, and Expression.Property
        // then throws ArgumentNullException.
        expr = Expression.Property(expr, pi);
        type = pi.PropertyType;
      }
      Type delegateType = typeof(Func<,>).MakeGenericType(typeof(T), type);
      LambdaExpression lambda = Expression.Lambda(delegateType, expr, arg);

      // Requiring two generic arguments and two parameters picks the plain overload and excludes
      // the comparer overloads, which take three parameters.
      object result = typeof(Queryable).GetMethods().Single(
              method => method.Name == methodName
                      && method.IsGenericMethodDefinition
                      && method.GetGenericArguments().Length == 2
                      && method.GetParameters().Length == 2)
              .MakeGenericMethod(typeof(T), type)
              .Invoke(null, new object[] { source, lambda });
      return (IOrderedQueryable<T>)result;
    }

    public static void ForEach<T>(this IEnumerable<T> enumerable, ForEachAction<T> action)
    {
      var doBreak = false;
      foreach (var item in enumerable)
      {
        // The callback sets doBreak to true to stop the loop after the current item.
        action(item, ref doBreak);
        if (doBreak) break;
      }
    }

    public static IOrderedQueryable<T> OrderBy<T>(
      this IQueryable<T> source,
      string property)
    {
      return ApplyOrder<T>(source, property, "OrderBy");
    }

    public static IOrderedQueryable<T> OrderBy<T>(
      this IQueryable<T> source,
      string property, bool descending)
    {
      return descending ? ApplyOrder(source, property, "OrderByDescending") : ApplyOrder(source, property, "OrderBy");
    }

    public static IOrderedQueryable<T> OrderByDescending<T>(
      this IQueryable<T> source,
      string property)
    {
      return ApplyOrder<T>(source, property, "OrderByDescending");
    }

    public static IOrderedQueryable<T> ThenBy<T>(
      this IOrderedQueryable<T> source,
      string property)
    {
      return ApplyOrder<T>(source, property, "ThenBy");
    }

    public static IOrderedQueryable<T> ThenByDescending<T>(
      this IOrderedQueryable<T> source,
      string property)
    {
      return ApplyOrder<T>(source, property, "ThenByDescending");
    }
  }
}
