/*
 * Walks a logical tree and hands every binding it finds to a callback. For each FrameworkElement
 * it reflects over the public static fields and properties of its type, inherited ones included,
 * and keeps those holding a DependencyProperty. When one of them is bound, it calls the callback
 * with the element, the binding and the property. It then recurses into the children of
 * FrameworkElement and FrameworkContentElement nodes; content elements are walked through, but
 * their own bindings are not reported.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Dravenex.Windows.Data
{
    public class BindingTools
    {
        public static void ProcessBindingsRecurse(DependencyObject elem, ProcessBindingCallback callback)
        {
            if (elem is FrameworkElement)
            {
                MemberInfo[] members = elem.GetType().GetMembers(BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy);
                foreach (MemberInfo member in members)
                {
                    DependencyProperty dp = null;

                    if (member.MemberType == MemberTypes.Field)
                    {
                        var fieldInfo = (FieldInfo)member;
                        if (typeof(DependencyProperty).IsAssignableFrom(fieldInfo.FieldType))
                        {
                            // The field is static, so the instance argument is ignored and this
                            // reads the registered property object.
                            dp = (DependencyProperty)fieldInfo.GetValue(elem);
                        }

                    }
                    else
                        if (member.MemberType == MemberTypes.Property)
                        {
                            var propInfo = (PropertyInfo)member;
                            if (typeof(DependencyProperty).IsAssignableFrom(propInfo.PropertyType))
                            {
                                dp = (DependencyProperty)propInfo.GetValue(elem, null);
                            }
                        }


                    if (dp != null)
                    {
                        // GetBinding returns null for unbound properties and for bindings that are
                        // not plain Binding objects, such as MultiBinding, so those are skipped.
                        var b = BindingOperations.GetBinding(elem, dp);
                        if (b != null)
                        {
                            callback((FrameworkElement)elem, b, dp);
                        }
                    }
                }
            }


            if ((elem is FrameworkElement) || (elem is FrameworkContentElement))
            {
                foreach (object obj in LogicalTreeHelper.GetChildren(elem))
                {
                    var depChild = obj as DependencyObject;

                    if (depChild != null)
                    {
                        ProcessBindingsRecurse(depChild, callback);
                    }
                }
            }
        }
    }
}
