using System;
using System.Linq;
using Core.Model;

namespace Core.ClientService.App
{
    /// <summary>
    /// A step of a client job with its percent.
    /// </summary>
    public class StepInfo<T> where T : struct, Enum
    {
        public T Step { get; set; }
        public double Progress { get; set; }
    }

    // Each job's steps in order; the service reports the first step of each call by number 0.
    public enum CS_PreTranslateStep { SplitFile, Complete }

    public enum CS_TranslateStep { Translate, Download, Complete }

    public enum CS_MergeFileStep { MergeFile, Download, Complete }

    public enum CS_PdfConvertStep { Convert, Download, Complete }

    public enum CS_MergeTranslateStep { SplitFile, TranslateFile, MergeFile, Complete }

    /// <summary>
    /// Reports progress to a job's callback. MergeTranslateFileAsync's progress rises from 0 to 100:
    /// the split takes 0-10, the parts share 10-90 in order and the merge takes 90-100.
    /// </summary>
    public static class Prog
    {
        private const double SplitEnd = 10, MergeStart = 90;

        public static StepInfo<T> To<T>(this StepInfo info) where T : struct, Enum
        {
            return new StepInfo<T> { Step = (T)Enum.ToObject(typeof(T), info.Step), Progress = info.Progress };
        }

        /// <summary>
        /// A null callback is passed over.
        /// </summary>
        public static void Set<T>(Action<StepInfo<T>> cb, T step, double progress) where T : struct, Enum
        {
            cb?.Invoke(new StepInfo<T> { Step = step, Progress = progress });
        }

        /// <summary>
        /// Places the split's or the merge's own progress within its share of the whole.
        /// </summary>
        public static void Set<T>(Action<StepInfo<CS_MergeTranslateStep>> cb, CS_MergeTranslateStep step, StepInfo<T> info)
            where T : struct, Enum
        {
            (double start, double end) = step == CS_MergeTranslateStep.SplitFile ? (0d, SplitEnd) : (MergeStart, 100d);
            Set(cb, step, start + (end - start) * Done(info));
        }

        /// <summary>
        /// Places part index's progress within the parts' share; partShare comes from
        /// Get_CS_MergeTranslateStep.
        /// </summary>
        public static void Set(Action<StepInfo<CS_MergeTranslateStep>> cb, double partShare, int index, StepInfo<CS_TranslateStep> info)
        {
            Set(cb, CS_MergeTranslateStep.TranslateFile, SplitEnd + partShare * (index + Done(info)));
        }

        /// <summary>
        /// The share of the whole that each of count parts takes.
        /// </summary>
        public static double Get_CS_MergeTranslateStep(int count)
        {
            return (MergeStart - SplitEnd) / count;
        }

        // The part of a call done: the steps before this one count whole, and the last step ends it.
        private static double Done<T>(StepInfo<T> info) where T : struct, Enum
        {
            return Math.Min(1, (Convert.ToInt32(info.Step) + info.Progress / 100) / (Enum.GetValues(typeof(T)).Length - 1));
        }

        /// <summary>
        /// An engine's code is the capitals and digits of its name, "NiuTrans" giving "NT", or the
        /// whole name in capitals when it has none.
        /// </summary>
        public static string ToEngineTypeCodeFromName(this string engineType)
        {
            var code = new string(engineType.Where(c => char.IsUpper(c) || char.IsDigit(c)).ToArray());
            return code.Length > 0 ? code : engineType.ToUpperInvariant();
        }
    }
}
