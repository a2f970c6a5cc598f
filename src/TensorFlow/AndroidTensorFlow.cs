/*
 * Bridges to a native Android class. loadModel creates the class and object and loads a model, and
 * Infer calls native inference. Only one inference runs at a time; a call made while one is
 * running replaces any waiting request, so only the newest input waits. SendInferResultEvent
 * lowers the running count, starts the waiting request, and raises the guess event. loadModel must
 * run before Infer, because s_androidObj is created only there.
 */
using UnityEngine;
using TensorFlow;

namespace TensorFlow
{
    public class AndroidTensorFlow 
    {
        private static AndroidJavaClass s_androidCls;
        private static AndroidJavaObject s_androidObj;

        /// <summary>
        /// Number of native Infer calls that have not yet returned a result.
        /// </summary>
        static int numberOfRunningInfers = 0;
        static int savedNumberResults = 5;
        /// <summary>
        /// Input waiting for the running inference to finish; null when nothing is waiting.
        /// </summary>
        static double[] savedCall = null;


        static void CreateNativeClass() {
            s_androidCls = new AndroidJavaClass("com.kwaleeplugins.tensorflow.TensorRun");
            s_androidObj = new AndroidJavaObject("com.kwaleeplugins.tensorflow.TensorRun");

        }

        public static void Infer(double[] InferData, int NumberResults) {

            Debug.Log("Tensor Result numberOfRunningInfers: " + numberOfRunningInfers);

            if (numberOfRunningInfers < 1)
            {
                object[] param = new object[2];
                param[0] = InferData;
                param[1] = NumberResults;
                numberOfRunningInfers++;
                s_androidObj.Call("Infer", param);
            }
            else
            {
                // Overwrites any earlier waiting input. If A is running and B then C arrive, B is
                // dropped and C runs after A's result.
                savedCall = InferData;
                savedNumberResults = NumberResults;
            }
        }

        public static void loadModel(string model, string classes)
        {
            CreateNativeClass();
            object[] param = new object[2];
            param[0] = model;
            param[1] = classes;
            s_androidObj.Call("LoadModel", param);
        }


        public static void SendInferResultEvent(string inferResults)
        {
            numberOfRunningInfers--;

            if (savedCall != null)
            {
                // The count is back at zero here, so this call reaches native code and raises the
                // count to 1 again.
                Infer(savedCall, savedNumberResults);
                savedCall = null;
            }

            GameEvents.SendDrawGuessEvent(inferResults);

            Debug.Log("Tensor Result Message: " + inferResults);
        }
    }

}
