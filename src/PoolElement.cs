/// <summary>
/// Keeps reusable objects in an array used as a stack, with CountElements marking the top.
/// GetElement pops from the top and falls back to the factory when nothing is stored, and
/// ReturnElement pushes, growing the array by ten slots when it is full. The constructor clamps
/// negative sizes to zero and caps the prefilled count at the capacity. RemoveElement drops a
/// stored object by moving the top object into its slot.
/// </summary>
public class PoolElement<T> : IGetElement<T> where T : class
{
    private T[] elements;

    public int CountElements;

    //Количество создаваемых элементов при первоначальном заполнении пула по-умолчанию
    private const int defaultCountCreate = 1;

    //Количество элементов, на которые расширится пул
    private const int defaultCapacity = 10;

    private IFactoryElement<T> factory;

    public PoolElement(IFactoryElement<T> _factory, int capacity = defaultCapacity, int countCreate = defaultCountCreate)
    {
        factory = _factory;

        if (countCreate < 0)
        {
            countCreate = 0;
        }

        if (capacity < 0)
        {
            capacity = 0;
        }

        // With capacity 5 and countCreate 8, only 5 creations are attempted, so the prefill never
        // writes past the array.
        if (countCreate > capacity)
        {
            countCreate = capacity;
        }

        elements = new T[capacity];

        T elem;
        for (int i = 0; i < countCreate; i++)
        {
            if (factory.CreateElement(out elem))
            {
                elements[i] = elem;
                CountElements++;
            }
        }
    }

    public void ReturnElement(T elem)
    {
        if (elem == null)
        {
            return;
        }

        if (CountElements == elements.Length)
        {
            // A full 10-slot array becomes 20 slots, and the old items keep their indices.
            T[] newElements = new T[elements.Length + defaultCapacity];

            for (int i = 0; i < elements.Length; i++)
            {
                newElements[i] = elements[i];
            }

            elements = newElements;
        }

        elements[CountElements++] = elem;
    }

    public bool GetElement(out T elem)
    {
        // Null slots found on the way down are discarded along with the count, not just skipped.
        for (int i = CountElements - 1; i >= 0; i--)
        {
            elem = elements[i];
            CountElements--;

            if (elem == null)
            {
                continue;
            }

            elements[i] = null;
            return true;
        }

        return factory.CreateElement(out elem);
    }

    public void RemoveElement(T elem)
    {
        if (elem == null)
        {
            return;
        }

        for (int i = CountElements - 1; i >= 0; i--)
        {
            // T is constrained to class, so this compares references.
            if (elements[i] == elem)
            {
                CountElements--;
                // Moving the top item into the gap keeps stored items contiguous, but their order
                // changes.
                elements[i] = elements[CountElements];
                elements[CountElements] = null;
                return;
            }
        }
    }
}
