using System.Reflection;
using System;

/// <summary>
/// プロパティL/S用のIF
/// </summary>
public interface IPropertyAccessor
{
	object GetValue(object target);
	void SetValue(object target, object value);
}

/// <summary>
/// プロパティL/S用のStatic型
/// </summary>
/// <typeparam name="TTarget"></typeparam>
/// <typeparam name="TProperty"></typeparam>
internal sealed class PropertyAccessor<TTarget, TProperty> : IPropertyAccessor
{
	private readonly Func<TTarget, TProperty> getter;
	private readonly Action<TTarget, TProperty> setter;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="getter"></param>
    /// <param name="setter"></param>
	public PropertyAccessor(Func<TTarget, TProperty> getter, Action<TTarget, TProperty> setter)
	{
		this.getter = getter;
		this.setter = setter;
	}

    /// <summary>
    /// Property用のGet関数
    /// </summary>
    /// <param name="target">取得したいオブジェクト</param>
    /// <returns></returns>
	public object GetValue(object target) { return getter((TTarget)target); }

    /// <summary>
    /// Property用のSet関数
    /// </summary>
    /// <param name="target">設定したいオブジェクト</param>
    /// <param name="value">設定の値</param>
	public void SetValue(object target, object value) { setter((TTarget)target, (TProperty)value); }

    /// <summary>
    /// Property用のGet関数
    /// </summary>
    /// <param name="target">取得したいオブジェクト</param>
    /// <returns></returns>
	public TProperty GetValue(TTarget target) { return getter(target); }

    /// <summary>
    /// Property用のSet関数
    /// </summary>
    /// <param name="target">設定したいオブジェクト</param>
    /// <param name="value">設定の値</param>
    public void SetValue(TTarget target, TProperty value) { setter(target, value); }
}

/// <summary>
/// プロパティL/S用のIF
/// </summary>
public static class PropertyExtension
{	
    /// <summary>
    /// System.PropertyInfoからPropertyAccessorの変換
    /// </summary>
    /// <param name="pi"></param>
    /// <returns></returns>
	public static IPropertyAccessor ToAccessor(this PropertyInfo pi)
	{
		// Func<T, TProperty> の型情報を作成
		Type getDelegateType = typeof(Func<,>).MakeGenericType( pi.DeclaringType, pi.PropertyType );
		// For an instance property, the open delegate takes the target as its first argument. A
		// property with no getter or setter makes CreateDelegate fail.
		Delegate getDelegate = Delegate.CreateDelegate(getDelegateType, pi.GetGetMethod());

		// Action<T, TProperty> の型情報を作成
		Type setDelegateType = typeof(Action<,>).MakeGenericType( pi.DeclaringType, pi.PropertyType );
		Delegate setDelegate = Delegate.CreateDelegate(setDelegateType, pi.GetSetMethod());

		// PropertyAccessor の Generic Type を作る
		Type accessorType = typeof(PropertyAccessor<,>).MakeGenericType( pi.DeclaringType, pi.PropertyType );

		// PropertyAccessor を生成
		IPropertyAccessor accessor = (IPropertyAccessor)Activator.CreateInstance(accessorType, new object[] { getDelegate, setDelegate });
			
		return accessor;
	}
}
