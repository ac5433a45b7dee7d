/*
 * Gives each type T one shared instance, built once when Singleton<T> is first initialized.
 */
using System;

/// <summary>
/// 单例的通用模板, 减少重复代码
/// </summary>
public class Singleton<T>
{
    protected Singleton()
    {
    }

    //直接在类型构造函数执行时进行初始化, 不再需要使用到双检锁模式
    protected static readonly T ms_instance = Activator.CreateInstance<T>();

    public static T Instance
    {
        get
        {
            return ms_instance;
        }
    }
}
