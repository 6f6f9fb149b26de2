/*
 * Holds paging numbers (page index, page size and total count) as a serializable data contract,
 * and stores whatever values are set without checking their range or whether they agree with each
 * other.
 */
namespace TradeClient.NetWork
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// With DataContract, only the three DataMember properties are serialized, while Serializable
    /// lets field-based serializers copy the private fields directly.
    /// </summary>
    [Serializable, DataContract]
    public class PageInfo
    {
        private int pageIndex;
        private int pageSize;
        private int totalCount;

        [DataMember]
        public int PageIndex
        {
            get => 
                this.pageIndex;
            set => 
                this.pageIndex = value;
        }

        [DataMember]
        public int PageSize
        {
            get => 
                this.pageSize;
            set => 
                this.pageSize = value;
        }

        [DataMember]
        public int TotalCount
        {
            get => 
                this.totalCount;
            set => 
                this.totalCount = value;
        }
    }
}
