/// <summary>
/// Keeps a separate list of reusable objects for each ID the factory reports at construction,
/// optionally prefilled through the factory. Get takes from the end of that ID's list, dropping
/// nulls, and asks the factory for a new object when the list yields nothing or the ID is unknown.
/// ReturnElement only accepts objects for IDs registered at construction and reports whether it
/// stored them. RemoveElement drops the first stored match.
/// </summary>
public class PoolElementByID<T2> : IGetElementByID<int, T2> where T2 : class
{
    private System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<T2>> elements;

    public int[] IDs;

    //Количество создаваемых элементов при первоначальном заполнении пула по-умолчанию
    private const int defaultCountCreate = 0;

    //Начальная ёмкость списка элементов для каждого ID по-умолчанию
    private const int defaultCapacity = 10;

    private IFactoryElementByID<int, T2> factory;

    public PoolElementByID(IFactoryElementByID<int, T2> _factory, int[] capacity = null, int[] countCreate = null)
    {
        factory = _factory;
        factory.GetIds(out IDs);
        // When the factory reports no IDs, the constructor stops here with an empty dictionary, so
        // every ReturnElement returns false and Get always goes to the factory.
        elements = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<T2>>(IDs != null ? IDs.Length : 1);

        if (IDs == null)
        {
            return;
        }

        // Both arrays are read by the same index as IDs, so a supplied array shorter than IDs
        // throws.
        if (capacity == null)
        {
            capacity = new int[IDs.Length];

            for (int i = 0; i < capacity.Length; i++)
            {
                capacity[i] = defaultCapacity;
            }
        }

        if (countCreate == null)
        {
            countCreate = new int[IDs.Length];

            for (int i = 0; i < countCreate.Length; i++)
            {
                countCreate[i] = defaultCountCreate;
            }
        }

        T2 elem;
        for (int i = 0; i < IDs.Length; i++)
        {
            System.Collections.Generic.List<T2> list = new System.Collections.Generic.List<T2>(capacity[i]);
            int id = IDs[i];

            // A zero or negative count creates nothing, and failed creations just leave the list
            // shorter.
            for (int j = countCreate[i] - 1; j >= 0; j--)
            {
                if (_factory.CreateElement(id, out elem))
                {
                    list.Add(elem);
                }
            }

            // Dictionary.Add throws if the factory reports the same ID twice.
            elements.Add(id, list);
        }
    }

    public bool ReturnElement(int id, T2 elem)
    {
        if (elem == null)
        {
            return false;
        }

        System.Collections.Generic.List<T2> list;
        if (elements.TryGetValue(id, out list))
        {
            list.Add(elem);
            return true;
        }

        return false;
    }

    public bool Get(int id, out T2 elem)
    {
        System.Collections.Generic.List<T2> list;
        if (elements.TryGetValue(id, out list))
        {
            for (int i = list.Count - 1; i >= 0; i--)
            {
                elem = list[i];
                list.RemoveAt(i);

                if (elem == null)
                {
                    continue;
                }

                return true;
            }
        }

        // Also reached when the ID's list held only nulls, which the loop has removed by now.
        return factory.CreateElement(id, out elem);
    }

    public void RemoveElement(int id, T2 elem)
    {
        if (elem == null)
        {
            return;
        }

        System.Collections.Generic.List<T2> list;
        if (elements.TryGetValue(id, out list))
        {
            // List.IndexOf uses the default equality comparer, so an overridden Equals decides the
            // match.
            int index = list.IndexOf(elem);
            if (index != -1)
            {
                list.RemoveAt(index);
            }
        }
    }
}
