/*
 * Passes each inference result string from receiveInferResult on to
 * AndroidTensorFlow.SendInferResultEvent.
 */
using TensorFlow;
using UnityEngine;

public class AndroidTensorFlowJavaConnector : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {
        
    }


    void receiveInferResult(string inferResult)
    {
        AndroidTensorFlow.SendInferResultEvent(inferResult);
    }
}
