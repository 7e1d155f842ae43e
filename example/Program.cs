// The script-host stand-in: there is no COM here, so this console program plays the calling script. It creates
// BXPPSPDCCOM and reads calls from the file named on its command line (or standard input), one a line: the member's
// name, then its arguments, separated by tabs. It calls each member by name, as a script does, and prints the
// return value and each out value, or "error: <message>", and goes on.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using BXPPSCOM;

public static class Program
{
    public static void Main(String[] args)
    {
        TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
        BXPPSPDCCOM com = new BXPPSPDCCOM();
        String line;
        while ((line = input.ReadLine()) != null)
        {
            if (line.Trim().Length == 0)
                continue;
            String[] words = line.Split('\t');
            Console.WriteLine("> " + words[0]);
            try
            {
                Call(com, words[0], words.Skip(1).ToArray());
            }
            catch (Exception ex)
            {
                Console.WriteLine("error: " + (ex is TargetInvocationException ? ex.InnerException : ex).Message);
            }
        }
    }

    /// <summary>
    /// Calls the interface member of that name, as a script's call by name reaches one member only (out values are not
    /// given).
    /// </summary>
    private static void Call(BXPPSPDCCOM com, String name, String[] given)
    {
        MethodInfo method = typeof(IBXPPSPDCCOM).GetMethods().FirstOrDefault(m => m.Name == name);
        if (method == null)
            throw new Exception("no member " + name);
        ParameterInfo[] parameters = method.GetParameters();
        if (parameters.Count(p => !p.IsOut) != given.Length)
            throw new Exception(name + " takes " + parameters.Count(p => !p.IsOut) + " arguments, not " + given.Length);

        Object[] values = new Object[parameters.Length];
        int next = 0;
        for (int i = 0; i < parameters.Length; i++)
        {
            if (!parameters[i].IsOut)
                values[i] = ToType(given[next++], parameters[i].ParameterType);
        }

        Object result = method.Invoke(com, values);
        if (method.ReturnType != typeof(void))
            Console.WriteLine(Show(result));
        for (int i = 0; i < parameters.Length; i++)
        {
            if (parameters[i].IsOut)
                Console.WriteLine(parameters[i].Name + ": " + Show(values[i]));
        }
    }

    private static Object ToType(String text, Type type)
    {
        if (type == typeof(DateTime))
            return DateTime.ParseExact(text, "yyyy-MM-dd", CultureInfo.InvariantCulture);
        if (type.IsArray)
        {
            String[] items = text.Length == 0 ? new String[0] : text.Split(',');
            Array array = Array.CreateInstance(type.GetElementType(), items.Length);
            for (int i = 0; i < items.Length; i++)
                array.SetValue(ToType(items[i], type.GetElementType()), i);
            return array;
        }
        if (type == typeof(IUDFArray))
        {
            BXPPSPDCCOM.UDFArray udfs = new BXPPSPDCCOM.UDFArray();
            foreach (String pair in text.Split(',', StringSplitOptions.RemoveEmptyEntries))
                udfs.Add(new BXPPSPDCCOM.UDF(pair.Substring(0, pair.IndexOf('=')), pair.Substring(pair.IndexOf('=') + 1)));
            return udfs;
        }
        return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    private static String Show(Object value)
    {
        if (value is BXPPSPDCCOM.ISimpleArray)
            return "array of Size " + ((BXPPSPDCCOM.ISimpleArray)value).Size();
        return value == null ? "(null)" : value.ToString();
    }
}
