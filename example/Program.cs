// The example host: plays the part of the measuring program that loads Telbetor.Fetcher over COM.
// It calls the IFetcher method named on the command line (several calls separated by a lone "+" are
// made in order on one Fetcher), waits for each job's completion or error event, and prints what came back.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Threading;
using Telbetor;
using Telbetor.Memory.ResultsXmlModel;

namespace Telbetor.Example
{
    public static class Program
    {
        /// <summary>
        /// Signals that the current job has ended. Every completion and error handler sets it
        /// through Ended, and Call resets it before each call and waits on it after a void method.
        /// </summary>
        private static readonly ManualResetEvent m_JobEnded = new ManualResetEvent(false);
        /// <summary>
        /// Holds the XmlFilePath argument of the last call that had one, for the FetchCompleted
        /// message. It lives across the calls of a "+" chain, so a later fetch without that
        /// parameter prints the earlier path.
        /// </summary>
        private static string m_XmlFilePath = string.Empty;

        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("usage: <IFetcher method> <its parameters in order; arrays as comma lists> [+ <next call> ...]");
                Console.WriteLine("       ParseResultsFromXmlFile <xml>");
                return 1;
            }
            // One Fetcher with one set of handlers serves every call of the chain, so the handlers
            // are attached only once.
            Fetcher fetcher = new Fetcher();
            Subscribe(fetcher);
            int start = 0;
            while (start < args.Length)
            {
                // Example: for args "A x + B", the first pass gets end 2 and calls ["A","x"].
                // Start then becomes 3, IndexOf returns -1, end becomes 3, and the second pass
                // calls ["B"].
                int end = Array.IndexOf(args, "+", start);
                end = end < 0 ? args.Length : end;
                int exitCode = Call(fetcher, args.Skip(start).Take(end - start).ToArray());
                // The first call that fails stops the chain, and its code becomes the exit code.
                if (exitCode != 0)
                {
                    return exitCode;
                }
                // Steps over the "+". After the last call, end is args.Length, so start passes it
                // and the loop ends.
                start = end + 1;
            }
            return 0;
        }

        // Makes one call on the host's Fetcher and waits for its job to end.
        private static int Call(Fetcher fetcher, string[] args)
        {
            // Reached for a leading "+" or two "+" in a row; a trailing "+" ends the loop before
            // any empty slice is made.
            if (args.Length == 0)
            {
                Console.WriteLine("empty call between '+'");
                return 1;
            }
            // Runs without the Fetcher and its events; the parse returns its result directly, so
            // nothing is waited on.
            if (args[0] == "ParseResultsFromXmlFile")
            {
                object memory = ResultsXmlParser.ParseResultsFromXmlFile(args[1], null);
                Console.WriteLine("Memory: " + ((Telbetor.Memory.IResultsMemory)memory).GetMemoryType());
                Print(memory, "  ");
                return 0;
            }

            // Reset before invoking, so a Set left by the previous call's event cannot release
            // this call's wait at once.
            m_JobEnded.Reset();
            MethodInfo method = typeof(IFetcher).GetMethod(args[0]);
            PropertyInfo property = typeof(IFetcher).GetProperty(args[0]);
            // A property name is read and printed at once, before the parameter-count check can
            // reject it.
            if (property != null)
            {
                Console.WriteLine(property.GetValue(fetcher));
                return 0;
            }
            if (method == null || method.GetParameters().Length != args.Length - 1)
            {
                Console.WriteLine("unknown method or wrong number of parameters: " + args[0]);
                return 1;
            }
            // Converts each argument to its parameter's type in order; i + 1 skips args[0], the
            // method name.
            object[] parameters = method.GetParameters().Select((p, i) => Convert(args[i + 1], p.ParameterType)).ToArray();
            // Example: for parameters (int, string XmlFilePath) the index is 1, and the path comes
            // from args[2].
            int xmlFilePath = Array.FindIndex(method.GetParameters(), p => p.Name == "XmlFilePath");
            if (xmlFilePath >= 0)
            {
                m_XmlFilePath = args[xmlFilePath + 1];
            }
            object result;
            try
            {
                // Invoke wraps whatever the method throws in a TargetInvocationException.
                result = method.Invoke(fetcher, parameters);
            }
            catch (TargetInvocationException e)
            {
                // a launcher that throws instead of raising its error event
                FieldInfo error = e.InnerException.GetType().GetField("Error");
                // Prints the public field named Error of the inner exception's type when that
                // field exists, else the message.
                Console.WriteLine("Exception " + (error != null ? error.GetValue(e.InnerException) : e.InnerException.Message));
                return 1;
            }
            // A method with a return value has its result printed with no wait. A void method
            // starts a job and waits for an event, except CancelBackgroundWork, which is not
            // waited on.
            if (method.ReturnType != typeof(void))
            {
                Print(result, "");
            }
            else if (method.Name != "CancelBackgroundWork")
            {
                m_JobEnded.WaitOne();
            }
            return 0;
        }

        private static object Convert(string text, Type type)
        {
            // Example: "1,2,3" gives {1, 2, 3}; every other type goes through ChangeType.
            if (type == typeof(int[]))
            {
                return text.Split(',').Select(int.Parse).ToArray();
            }
            return System.Convert.ChangeType(text, type);
        }

        private static void Subscribe(Fetcher fetcher)
        {
            fetcher.FetchProgress += p => Console.WriteLine("FetchProgress " + p);
            fetcher.StoreProgress += p => Console.WriteLine("StoreProgress " + p);
            fetcher.SearchingPort += port => Console.WriteLine("SearchingPort " + port);
            fetcher.FetchCompleted += () => Ended("FetchCompleted " + m_XmlFilePath);
            fetcher.StoreCompleted += () => Ended("StoreCompleted");
            fetcher.TestCompleted += () => Ended("TestCompleted");
            fetcher.WriteRTCTimeCompleted += () => Ended("WriteRTCTimeCompleted");
            // ports and serials are indexed by the position of each id, so they must be at least
            // as long as ids.
            fetcher.AutodetectionCompleted += (ids, ports, serials) => Ended("AutodetectionCompleted "
                + string.Join("; ", ids.Select((id, i) => id + " " + ports[i] + " " + serials[i])));
            fetcher.GetLastWrittenCellsCompleted += cells => Ended("GetLastWrittenCellsCompleted " + string.Join(",", cells));
            fetcher.ReadRTCTimeCompleted += time => Ended("ReadRTCTimeCompleted " + time);
            // One handler serves all seven error events.
            FetcherErrorEventHandler error = e => Ended("Error " + e);
            fetcher.FetchError += error;
            fetcher.StoreError += error;
            fetcher.TestError += error;
            fetcher.AutodetectionError += error;
            fetcher.GetLastWrittenCellsError += error;
            fetcher.ReadRTCTimeError += error;
            fetcher.WriteRTCTimeError += error;
        }

        private static void Ended(string text)
        {
            Console.WriteLine(text);
            // Set after printing, so the message appears before Main goes on to the next call.
            m_JobEnded.Set();
        }

        // Prints a value; of an object, its public properties, and the items of its arrays, indented.
        private static void Print(object value, string indent)
        {
            // Null prints only the indent.
            if (value == null || value is string || value is DateTime || value.GetType().IsPrimitive || value.GetType().IsEnum)
            {
                Console.WriteLine(indent + value);
                return;
            }
            // Strings were handled above, so they are never printed character by character. Items
            // keep the collection's indent.
            if (value is IEnumerable)
            {
                foreach (object item in (IEnumerable)value)
                {
                    Print(item, indent);
                }
                return;
            }
            Console.WriteLine(indent + value.GetType().Name);
            foreach (PropertyInfo property in value.GetType().GetProperties())
            {
                object propertyValue = property.GetValue(value);
                // Strings and primitives print as name = value. Other non-null values, DateTime
                // and enums among them, print on their own line without the property name. Null
                // properties are skipped.
                if (propertyValue is string || (propertyValue != null && propertyValue.GetType().IsPrimitive))
                {
                    Console.WriteLine(indent + "  " + property.Name + " = " + propertyValue);
                }
                else if (propertyValue != null)
                {
                    Print(propertyValue, indent + "  ");
                }
            }
        }
    }
}
