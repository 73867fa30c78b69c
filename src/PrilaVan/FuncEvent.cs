/*
 * Turns an inspector-chosen GameObject, script type name and method name into a Func<bool>. The
 * delegate is resolved by reflection on first use and then cached, and without a target a constant
 * default is returned.
 */
using System.Reflection;
using System;
using UnityEngine;

namespace PrilaVan
{
	[Serializable]
	public class FuncEvent
	{
		[SerializeField] GameObject Target;
		[SerializeField] string Script;
		[SerializeField] string Event;


		bool isInit = false;


		Func<bool> Delegate;

		public Func<bool> Get(bool useDefaultValue)
		{
			bool defValue = useDefaultValue;


			if (Target == null)
			{
				return () => defValue;
			}
			else
			{
				// Only the first call resolves the delegate, so later calls get the cached one
				// even if they pass a different default.
				if (!isInit)
				{
					Init(defValue);
				}
			}

			return Delegate;
		}

		bool Default()
		{
			return true;
		}

		void Init(bool defaultValue)
		{
			bool defValue = defaultValue;

            if (Target == null)
            {
                isInit = true;
                return;
            }

            isInit = true;

            GameObject target = Target;
            // Script must be a type name that Type.GetType can resolve, and the GameObject must
            // hold that component.
            Type type = Type.GetType(Script);
            Component component = target.GetComponent(type);
            MethodInfo[] methods = type.GetMethods
                (BindingFlags.Instance //MethodInstance
                | BindingFlags.Public //MethodPublic
                | BindingFlags.DeclaredOnly //MethodSelf
                );
            if (methods != null)
            {
                for (int i = 0; i < methods.Length; i++)
                {
                    // The first public instance method with this name declared on the type itself
                    // is bound. CreateDelegate needs it to take no parameters and return bool.
                    if (methods[i].Name == Event)
                    {
                        Func<bool> Func = (Func<bool>)System.Delegate.CreateDelegate(typeof(Func<bool>), component, methods[i]);
                        Delegate = Func;
                        return;
                    }
                }
            }

            Delegate = () => defValue;
		}
	}
}
