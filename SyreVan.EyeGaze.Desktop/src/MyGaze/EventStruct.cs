using System;

namespace SyreVan.EyeGaze.Desktop.MyGaze
{
    /// <summary>
    /// An event struct stores the respective eye (ET_PARAM_EYE_LEFT, ET_PARAM_EYE_RIGHT or ET_PARAM_EYE_BOTH), the type of action that is interpreted from the data  
    /// (ET_EVENT_FIXATION_START or ET_EVENT_FIXATION_END), the time stamp when the event starts, ends or lasts, the duration in µsec and the position of the event.
    /// </summary>
    public struct EventStruct
    {
        //Structure member eventType of the event struct
        public char eventType;
        //Structure member eye of the event struct
        public char eye;
        //Structure member startTime of the event struct
        public Int64 startTime;
        //Structure member endTime of the event struct
        public Int64 endTime;
        //durationTime member of the event struct
        public Int64 duration;
        //Structure member positionX of the event struct
        public double positionX;
        //Structure member positionY of the event struct
        public double positionY;
        
        public override string ToString()
        {
            return $"EventStruct: {eventType} {eye} {startTime} - {endTime} ({duration}) {positionX},{positionY}";
        }
    }
}
